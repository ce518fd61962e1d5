/*
 * Writes alarm reports and logbook entries to PostgreSQL through stored procedures, and passes
 * alarm report and device event queries on to shared internal select helpers. Each store method
 * opens a connection from _factory and starts a serializable transaction. It reuses one command
 * for every item, rebuilding its positional parameters per item, and commits once after the loop,
 * so a batch is stored all or nothing. Npgsql and InvalidOperation errors are wrapped in
 * DatabaseException with the Txt_DatabaseError text, and an Npgsql error during the inserts rolls
 * the transaction back first. The query overloads only fill in defaults for SelectAlarmReports or
 * GetDeviceEventsInternal.
 */
namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
  #region Using Directives

  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Globalization;
  using BusinessEntity = Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
  using Common = Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
  using Database = Jalvirio.Fdm.Common.BusinessEntities.Database;
  using DatabaseService = Jalvirio.Fdm.Common.Interfaces.DatabaseService;
  using Exceptions = Jalvirio.Fdm.Common.Interfaces.Exceptions;
  using Npgsql;

  #endregion Using Directives

  /// <summary>
  ///   Transactions and connections are released through the dispose pattern.
  /// </summary>
  internal partial class PostgreMeasurementDatabaseLayer : DatabaseService.IMeasurementDatabaseLayer
  {
    #region IMeasurementDatabaseLayer Members
    /// <summary>
    ///   Stores an <see cref="AlarmReport" />s if there are new <see cref="DevicePackage" />s but the newest resulting
    ///   <see cref="AlarmReport" /> is not yet found in the database.
    /// </summary>
    /// <param name="configurationId">Id of the <see cref="Configuration" />.</param>
    /// <param name="alarmReports">
    ///   List of <see cref="AlarmReport" />s which are generated from new, unprocessed
    ///   <see cref="DevicePackage" />s.
    /// </param>
    /// <returns>
    ///   <see cref="DatabaseService.DatabaseIdInfo" /> holding the smallest inserted id minus one and the largest inserted id.
    /// </returns>
    public DatabaseService.DatabaseIdInfo StoreIfNewAlarmReports(long configurationId, IList<BusinessEntity.Reports.IAlarmReport> alarmReports)
    {
      // Starts below any id, and the loop raises it to the largest analysisRef returned. With an
      // empty list it stays -1.
      long minimum = -1;
      // Starts above any id, and the loop lowers it to the smallest analysisRef returned. With an
      // empty list it stays Int64.MaxValue.
      long maximum = Int64.MaxValue;

      // Checked before any connection is opened, so a null list costs no database round trip.
      if (alarmReports == null)
      {
        throw new ArgumentNullException("alarmReports");
      }

      // The connection wrapper is disposed when this block ends, whether the method returns or
      // throws.
      using (Database.DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
      {
        try
        {
          NpgsqlConnection conn = connection.Open();

          // Serializable isolation plus the two lock statements below keep every insert of this
          // batch inside one transaction that commits once.
          using (NpgsqlTransaction transaction = conn.BeginTransaction(IsolationLevel.Serializable))
          {
            try
            {
              using (NpgsqlCommand command = conn.CreateCommand())
              {
                command.Transaction = transaction;

                // Both resource statements run on the same command and transaction before the
                // first insert, while CommandType is still the default text.
                command.CommandText = Properties.PGResources.Sql_LockAnalysisTable;
                command.ExecuteNonQuery();

                command.CommandText = Properties.PGResources.Sql_LockAlarmReportsTable;
                command.ExecuteNonQuery();

                // From here on the command calls the insertAlarmReport3 procedure, and the same
                // command object is reused for every report.
                command.CommandText = "insertAlarmReport3";
                command.CommandType = CommandType.StoredProcedure;

                // Each report becomes one stored procedure call in the open transaction. None of
                // them is visible outside it until the Commit after the loop.
                foreach (BusinessEntity.Reports.IAlarmReport alarmReport in alarmReports)
                {
                  // The checksum is computed from the report object on the client side and stored
                  // with it as the checksum parameter.
                  int checksum = Common.Checksum.CalculateChecksum(alarmReport);

                  // Parameters are addressed by index 0 to 12 in the order they are added. Without
                  // this Clear the indices would still point at the previous report's parameters
                  // and the collection would keep growing.
                  command.Parameters.Clear();

                  command.Parameters.Add(new NpgsqlParameter("configurationRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                  command.Parameters[0].Value = configurationId;
                  command.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
                  command.Parameters[1].Value = alarmReport.StartTime;
                  command.Parameters.Add(new NpgsqlParameter("startTimeOffset", NpgsqlTypes.NpgsqlDbType.Bigint));
                  command.Parameters[2].Value = alarmReport.StartTimeOffset.Ticks;
                  command.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
                  command.Parameters[3].Value = alarmReport.StopTime;
                  command.Parameters.Add(new NpgsqlParameter("stopTimeOffset", NpgsqlTypes.NpgsqlDbType.Bigint));
                  command.Parameters[4].Value = alarmReport.StopTimeOffset.Ticks;
                  command.Parameters.Add(new NpgsqlParameter("analysisKind", NpgsqlTypes.NpgsqlDbType.Integer));
                  command.Parameters[5].Value = (int) alarmReport.AnalysisKind;
                  command.Parameters.Add(new NpgsqlParameter("limitSettingsRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                  // Requires alarmReport.Limit to be set, because its DatabaseId is dereferenced
                  // with no null check.
                  command.Parameters[6].Value = alarmReport.Limit.DatabaseId;
                  command.Parameters.Add(new NpgsqlParameter("limitFailureCount", NpgsqlTypes.NpgsqlDbType.Bigint));
                  command.Parameters[7].Value = Convert.ToInt64(alarmReport.FailureCount, CultureInfo.InvariantCulture);
                  command.Parameters.Add(new NpgsqlParameter("limitFailureDuration", NpgsqlTypes.NpgsqlDbType.Bigint));
                  command.Parameters[8].Value = Convert.ToInt64(alarmReport.FailureDuration, CultureInfo.InvariantCulture);
                  command.Parameters.Add(new NpgsqlParameter("dataIntegrity", NpgsqlTypes.NpgsqlDbType.Smallint));
                  command.Parameters[9].Value = (byte) alarmReport.DataIntegrity;
                  command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                  command.Parameters[10].Value = checksum;
                  command.Parameters.Add(new NpgsqlParameter("durationParam", NpgsqlTypes.NpgsqlDbType.Bigint));
                  command.Parameters[11].Value = alarmReport.TimePeriod.Ticks;
                  command.Parameters.Add(new NpgsqlParameter("flagsParam", NpgsqlTypes.NpgsqlDbType.Smallint));
                  // IsAdditionalHour is packed into a flags value by the shared DatabaseHelper
                  // before it is sent as a smallint.
                  command.Parameters[12].Value = Jalvirio.Fdm.Common.BusinessEntities.DataConversion.DatabaseHelper.ReportFlagsToByte(alarmReport.IsAdditionalHour);

                  // The output parameter is added last, after the thirteen input parameters, and
                  // is read back from this same object after execution.
                  NpgsqlParameter analysisRefParameter = new NpgsqlParameter("analysisRef", NpgsqlTypes.NpgsqlDbType.Bigint);
                  analysisRefParameter.Direction = System.Data.ParameterDirection.Output;
                  command.Parameters.Add(analysisRefParameter);

                  // Execute _without_ expecting a result!
                  command.ExecuteNonQuery();

                  // The procedure's output comes back as an object, so it is converted to long
                  // with the invariant culture.
                  long analysisId = Convert.ToInt64(analysisRefParameter.Value, CultureInfo.InvariantCulture);

                  // This keeps the larger id in minimum. For example, ids 41, 42 and 43 leave
                  // minimum at 43.
                  if (minimum < analysisId)
                  {
                    minimum = analysisId;
                  }
                  // This keeps the smaller id in maximum. For ids 41, 42 and 43, maximum ends at
                  // 41.
                  if (analysisId < maximum)
                  {
                    maximum = analysisId;
                  }
                }

                // The only commit for the whole batch, reached only if every insert succeeded.
                transaction.Commit();
              }
            }
            catch (NpgsqlException ex)
            {
              // The rollback discards every report inserted so far in this batch, and the
              // exception is then rethrown wrapped in DatabaseException.
              transaction.Rollback();
              throw new Exceptions.DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
            }
          }
        }
        catch (NpgsqlException ex)
        {
          // Catches Npgsql errors raised outside the inner try, such as while opening the
          // connection or beginning the transaction.
          throw new Exceptions.DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
        }
        catch (InvalidOperationException ex)
        {
          // InvalidOperationException, for example from connection or transaction state, is
          // wrapped the same way as database errors.
          throw new Exceptions.DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
        }
      }
      // For ids 41 to 43 this returns DatabaseIdInfo(40, 43), that is, the smallest id minus one
      // and the largest id. An empty list returns (Int64.MaxValue - 1, -1).
      return new DatabaseService.DatabaseIdInfo(maximum - 1, minimum);
    }

    /// <summary>
    ///   Gets a list of <see cref="AlarmReport" />s.
    /// </summary>
    /// <param name="configuration"><see cref="Configuration" /> whose <see cref="AlarmReport" />s are being searched.</param>
    /// <param name="reportStopId">Id of the <see cref="AlarmReport" /> whose stop defines the start of the interval to be searched.</param>
    /// <param name="maxResults">Maximum number of results returned.</param>
    /// <returns>
    ///   <see cref="DatabaseService.DatabaseResultList{T}" /> containing the found elements from the database and the search
    ///   options that were not completely processed yet.
    /// </returns>
    public DatabaseService.DatabaseResultList<BusinessEntity.Reports.IAlarmReport> GetAlarmReports(BusinessEntity.IConfiguration configuration, long reportStopId, int maxResults)
    {
      // Pages forward from reportStopId with no period, the Hour1 analysis type, the flag set to
      // false and at most maxResults results.
      return SelectAlarmReports(configuration, null, Jalvirio.Fdm.Common.Interfaces.Enums.AnalysisType.Hour1, false, reportStopId, maxResults);
    }

    /// <summary>
    ///   Gets a list of <see cref="AlarmReport" />s.
    /// </summary>
    /// <param name="configuration"><see cref="Configuration" /> whose <see cref="AlarmReport" />s are being searched.</param>
    /// <param name="period">Interval to be searched.</param>
    /// <returns>List of <see cref="AlarmReport" />s of the given interval.</returns>
    public DatabaseService.DatabaseResultList<BusinessEntity.Reports.IAlarmReport> GetAlarmReports(BusinessEntity.IConfiguration configuration, BusinessEntity.IPeriod period)
    {
      // Searches by period with the Hour1 analysis type and the flag set to false, with no stop id
      // and no result limit.
      return SelectAlarmReports(configuration, period, Jalvirio.Fdm.Common.Interfaces.Enums.AnalysisType.Hour1, false, null, null);
    }

    /// <summary>
    ///   Gets a list of <see cref="AlarmReport" />s.
    /// </summary>
    /// <param name="configuration"><see cref="Configuration" /> whose <see cref="AlarmReport" />s are being searched.</param>
    /// <param name="period">Interval to be searched.</param>
    /// <param name="kind"><see cref="Jalvirio.Fdm.Common.Interfaces.Enums.AnalysisType" /></param>
    /// <returns>List of <see cref="AlarmReport" />s of the given interval.</returns>
    public DatabaseService.DatabaseResultList<BusinessEntity.Reports.IAlarmReport> GetAlarmReports(BusinessEntity.IConfiguration configuration, BusinessEntity.IPeriod period, Jalvirio.Fdm.Common.Interfaces.Enums.AnalysisType kind)
    {
      // The only overload that passes a caller-chosen analysis type, and the only one that sets
      // the flag to true.
      return SelectAlarmReports(configuration, period, kind, true, null, null);
    }

    /// <summary>
    /// Returns device events of the configuration inside the time slot, limited to maxResults, with
    /// no stop id.
    /// </summary>
    public DatabaseService.DatabaseResultList<BusinessEntity.IDeviceEvent> GetDeviceEvents(BusinessEntity.IConfiguration config, BusinessEntity.IPeriod timeslot, int maxResults)
    {
      return GetDeviceEventsInternal(config, timeslot, null, maxResults);
    }

    public DatabaseService.DatabaseResultList<BusinessEntity.IDeviceEvent> GetDeviceEvents(long configDatabaseId, long eventStopId, int maxResults)
    {
      // GetDeviceEventsInternal gets a Configuration that carries only this database id, because
      // the caller supplies just the id.
      Jalvirio.Fdm.Common.BusinessEntities.Configuration fakeConfig = new Jalvirio.Fdm.Common.BusinessEntities.Configuration { DatabaseId = configDatabaseId };

      return GetDeviceEventsInternal(fakeConfig, null, eventStopId, maxResults);
    }

    public DatabaseService.DatabaseResultList<BusinessEntity.IDeviceEvent> GetDeviceEvents(BusinessEntity.IConfiguration config, DateTime startTime, DateTime stopTime)
    {
      // Builds a period from the two times and passes no stop id and no result limit.
      return GetDeviceEventsInternal(config, new BusinessEntity.Period(startTime, stopTime), null, null);
    }

    /// <summary>
    /// Inserts each logbook entry through the insertLogbook procedure and, for calibration logbook
    /// types, adds the extra calibration rows, all in one serializable transaction that commits
    /// once after the loop.
    /// </summary>
    public void StoreIfNewLogbookEntry(long configurationId, IList<BusinessEntity.Probenehmer.ILogbook> deviceLogFiles)
    {
      if (deviceLogFiles == null)
      {
        throw new ArgumentNullException("deviceLogFiles");
      }

      // Same connection and error wrapping pattern as StoreIfNewAlarmReports, but without the
      // table lock statements.
      using (Database.DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
      {
        try
        {
          NpgsqlConnection conn = connection.Open();

          // Every entry and its calibration rows share this transaction, so a failure partway
          // through commits none of them.
          using (NpgsqlTransaction transaction = conn.BeginTransaction(IsolationLevel.Serializable))
          {
            using (NpgsqlCommand command = conn.CreateCommand())
            {
              command.Transaction = transaction;

              // Only NpgsqlException triggers the explicit rollback here. Other exceptions leave
              // the block with the transaction uncommitted.
              try
              {
                foreach (BusinessEntity.Probenehmer.ILogbook entry in deviceLogFiles)
                {
                  // Set again on every pass, so each entry starts from the insertLogbook procedure
                  // even after the command has been handed to the calibration helpers below.
                  command.CommandText = "insertLogbook";
                  command.CommandType = CommandType.StoredProcedure;

                  // The wrapper supplies the column values, including the checksum, that the
                  // parameters below send.
                  Common.LogbookDatabaseWrapper logbookDatabaseWrapper = new Common.LogbookDatabaseWrapper(entry);

                  // The parameter indices 0 to 10 depend on this Clear and on the order of the Add
                  // calls that follow.
                  command.Parameters.Clear();
                  command.Parameters.Add(new NpgsqlParameter("configurationRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                  command.Parameters[0].Value = configurationId;
                  command.Parameters.Add(new NpgsqlParameter("logbookType", NpgsqlTypes.NpgsqlDbType.Smallint));
                  command.Parameters[1].Value = logbookDatabaseWrapper.LogbookType;
                  command.Parameters.Add(new NpgsqlParameter("logbookTimeStamp", NpgsqlTypes.NpgsqlDbType.Timestamp));
                  command.Parameters[2].Value = logbookDatabaseWrapper.Timestamp;
                  command.Parameters.Add(new NpgsqlParameter("logbookFlags", NpgsqlTypes.NpgsqlDbType.Smallint));
                  command.Parameters[3].Value = logbookDatabaseWrapper.Flags;
                  command.Parameters.Add(new NpgsqlParameter("logbookCategory", NpgsqlTypes.NpgsqlDbType.Smallint));
                  command.Parameters[4].Value = logbookDatabaseWrapper.Category;
                  command.Parameters.Add(new NpgsqlParameter("logbookNumber", NpgsqlTypes.NpgsqlDbType.Integer));
                  command.Parameters[5].Value = logbookDatabaseWrapper.Number;
                  command.Parameters.Add(new NpgsqlParameter("userId", NpgsqlTypes.NpgsqlDbType.Integer));
                  command.Parameters[6].Value = logbookDatabaseWrapper.UserIdentifier;
                  command.Parameters.Add(new NpgsqlParameter("logbookUserName", NpgsqlTypes.NpgsqlDbType.Varchar));
                  command.Parameters[7].Value = logbookDatabaseWrapper.UserName;
                  command.Parameters.Add(new NpgsqlParameter("logbookData", NpgsqlTypes.NpgsqlDbType.Bytea));
                  command.Parameters[8].Value = logbookDatabaseWrapper.LogbookData;
                  command.Parameters.Add(new NpgsqlParameter("dataIntegrity", NpgsqlTypes.NpgsqlDbType.Smallint));
                  command.Parameters[9].Value = logbookDatabaseWrapper.DataIntegrity;
                  command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                  command.Parameters[10].Value = logbookDatabaseWrapper.Checksum;

                  // ExecuteScalar returns the first column of the first row produced by
                  // insertLogbook. That value becomes the id passed to the calibration helpers.
                  long analysisId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

                  // The two type checks are independent, so an entry that implements both
                  // interfaces gets both kinds of calibration rows.
                  BusinessEntity.Probenehmer.IAnalyzerCalibrationLogbook calibrationDeviceLogbook = entry as BusinessEntity.Probenehmer.IAnalyzerCalibrationLogbook;
                  if (calibrationDeviceLogbook != null)
                  {
                    InsertAnalyzerCalibrationLogbook(calibrationDeviceLogbook, command, analysisId, logbookDatabaseWrapper);
                  }
                  BusinessEntity.Probenehmer.ICalibrationLogbook calibrationLogbook = entry as BusinessEntity.Probenehmer.ICalibrationLogbook;
                  if (calibrationLogbook != null)
                  {
                    InsertCalibrationLogbook(calibrationLogbook, command, analysisId, logbookDatabaseWrapper);
                  }
                }

                // Commits the whole batch of logbook entries and their calibration rows at once.
                transaction.Commit();
              }
              catch (NpgsqlException ex)
              {
                // Rolls back every entry inserted so far in this call before the exception is
                // wrapped.
                transaction.Rollback();
                throw new Exceptions.DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
              }
            }
          }
        }
        catch (NpgsqlException ex)
        {
          throw new Exceptions.DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
        }
        catch (InvalidOperationException ex)
        {
          throw new Exceptions.DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
        }
      }
    }
    #endregion IMeasurementDatabaseLayer Members
  }
}
