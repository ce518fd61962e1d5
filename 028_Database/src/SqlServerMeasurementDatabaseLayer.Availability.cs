/*
 * Answers how much stored measurement, report and event data exists for a channel or configuration
 * inside a requested window. Every public method opens its own connection through _factory, runs
 * one query and wraps any SqlException in a DatabaseException carrying the shared database error
 * text. The measurement and report period lookups hand a fresh SqlCommand to the private query
 * helpers in the other partial file, which set its SQL and parameters and read one summary row.
 * The measurement lookup may then load the actual analog or digital values to recount them inside
 * the window. Analog and digital channels use different resource SQL texts and channel-reference
 * parameter names throughout. The analysis-type and time-range queries run inside a ReadCommitted
 * transaction that is committed right after the fill and rolled back on SqlException.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;
#endregion

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
  internal partial class SqlServerMeasurementDatabaseLayer : IMeasurementDatabaseLayer
  {
    /// <summary>
    /// Gets available period of data on database according to task's device and maximum period
    /// </summary>
    /// <param name="channel">The channel</param>
    /// <param name="maximumPeriod">The maximum period</param>
    /// <returns>Statistics of measurement's amount and period of time</returns>
    public IMeasurementSizeInfo GetAvailableMeasurementsPeriod(
      IChannel channel,
      IPeriod maximumPeriod)
    {
      // Both arguments are checked before any connection is created, so null input fails without
      // touching the database.
      if (channel == null)
      {
        throw new ArgumentNullException("channel");
      }
      if (maximumPeriod == null)
      {
        throw new ArgumentNullException("maximumPeriod");
      }
      IMeasurementSizeInfo info;
      // The connection wrapper is disposed at the end of this block, after the helper has read its
      // single summary row, so the value loading further down runs outside it.
      using (DatabaseConnection<SqlConnection> databaseConnection = _factory.Create(true))
      {
        try
        {
          SqlConnection connection = databaseConnection.Open();
          using (SqlCommand cmd = connection.CreateCommand())
          {
            // The helper returns the earliest and latest stored timestamps plus a count for the
            // channel and window; with no row or a NULL bound it returns the window itself with
            // count 0.
            info = GetAvailableMeasurementsPeriod(channel, maximumPeriod, cmd);
          }
        }
        catch (SqlException ex)
        {
          throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
        }
      }

      // A null summary is passed on to the caller unchanged.
      if (info == null)
      {
        return null;
      }

      // This branch runs only when data exists and the summary range reaches past the window on
      // both sides, e.g. stored 05:00–14:00 against a requested 06:00–12:00. Instead of clipping,
      // the values inside the window are loaded and counted directly.
      if (info.MeasurementCount > 0 &&
          info.MeasurementRange.StartTime < maximumPeriod.StartTime &&
          info.MeasurementRange.StopTime > maximumPeriod.StopTime)
      {
        // A new decoder is created for this one call and handed to whichever loader runs below.
        var blobDecoder = new BlobDecoder();
        // it's better to give it away for computing the result value
        if (channel.IsAnalog)
        {
          // The period is taken from the first and last entries of the loaded list, so it relies
          // on the list being in time order.
          DatabaseResultList<IAnalogMeasurement> d = GetAnalogMeasurements(
            channel, maximumPeriod, blobDecoder);
          IList<IAnalogMeasurement> values = d.Results;
          if (values.Count > 0)
          {
            var period = new Period(values[0].Timestamp, values[values.Count - 1].Timestamp);
            return new MeasurementSizeInfo(period, values.Count);
          }
          // If nothing lies inside the window, the window itself is reported with count 0.
          return new MeasurementSizeInfo(maximumPeriod, values.Count);
        }

        // Non-analog channels take the digital path with the same first/last logic.
        DatabaseResultList<IDigitalMeasurement> d2 = GetDigitalMeasurements(
          channel, maximumPeriod, blobDecoder);
        IList<IDigitalMeasurement> values2 = d2.Results;
        if (values2.Count > 0)
        {
          IPeriod first = new Period((values2[0]).Timestamp, (values2[values2.Count - 1]).Timestamp);
          return new MeasurementSizeInfo(first, values2.Count);
        }
        // Reads the count from d2.Results again, which is the same list as values2, so the result
        // is 0 here.
        return new MeasurementSizeInfo(maximumPeriod, d2.Results.Count);
      }

      // Otherwise the summary range is clipped to the window while its count is kept. For example,
      // stored 05:00–10:00 against a window of 06:00–12:00 gives 06:00–10:00. The new times are
      // written into the period object returned by info.MeasurementRange.
      IPeriod period1 = info.MeasurementRange;
      if (period1.StartTime < maximumPeriod.StartTime)
      {
        period1.StartTime = maximumPeriod.StartTime;
      }
      if (period1.StopTime > maximumPeriod.StopTime)
      {
        period1.StopTime = maximumPeriod.StopTime;
      }
      return new MeasurementSizeInfo(period1, info.MeasurementCount);
    }

    /// <summary>
    /// Report counterpart without an analysis type; the helper fills the command with the
    /// min/max/count report query for the channel type.
    /// </summary>
    public IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId,
      IChannel channel,
      IPeriod maximumPeriod)
    {
      using (DatabaseConnection<SqlConnection> databaseConnection = _factory.Create(true))
      {
        try
        {
          SqlConnection connection = databaseConnection.Open();
          using (SqlCommand cmd = connection.CreateCommand())
          {
            // Returning from inside the using blocks disposes the command and then the connection
            // after the helper has finished.
            return GetAvailableReportsPeriod(configurationId, channel, maximumPeriod, cmd);
          }
        }
        catch (SqlException ex)
        {
          throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
        }
      }
    }

    /// <summary>
    /// Gets analysis types available.
    /// </summary>
    /// <param name="configurationId">The configuration id.</param>
    /// <param name="period">The period.</param>
    /// <returns>List of analysis types</returns>
    public IList<AnalysisType> GetAnalysisTypes(long configurationId,
      IPeriod period)
    {
      // Only period is checked here; configurationId is passed to the procedure as given.
      if(period == null)
      {
        throw new ArgumentNullException("period");
      }

      using (DatabaseConnection<SqlConnection> databaseConnection = _factory.Create(true))
      {
        try
        {
          SqlConnection connection = databaseConnection.Open();
          
          // The fill runs inside a ReadCommitted transaction on this connection, and the command
          // has to be enlisted in it explicitly below.
          using (IDbTransaction trans = connection.BeginTransaction(IsolationLevel.ReadCommitted))
          {
            using (SqlCommand cmd = connection.CreateCommand())
            {
              // The cast is to SqlTransaction because SqlCommand.Transaction only accepts that
              // type, while BeginTransaction is held here through IDbTransaction.
              cmd.Transaction = trans as SqlTransaction;
              try
              {
                var analysisKinds = new List<AnalysisType>();

                // The three parameters are then set by index, so their positions depend on the
                // order in which they are added.
                cmd.CommandText = @"selectAnalysisKinds";
                cmd.CommandType = CommandType.StoredProcedure;
                
                cmd.Parameters.Add(new SqlParameter("@configurationRef", SqlDbType.BigInt));
                cmd.Parameters[0].Value = configurationId;
                cmd.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                cmd.Parameters[1].Value = period.StartTime;
                cmd.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                cmd.Parameters[2].Value = period.StopTime;

                using (var dataSet = new DataSet())
                {
                  dataSet.Locale = CultureInfo.InvariantCulture;
                  using (var dataAdapter = new SqlDataAdapter(cmd))
                  {
                    dataAdapter.Fill(dataSet);
                  }
                  // The commit follows the fill immediately; the conversion loop below works only
                  // on the filled in-memory table.
                  trans.Commit();
                  foreach (DataRow row in dataSet.Tables[0].Rows)
                  {
                    // Each row's kind column is converted to int and mapped onto AnalysisType with
                    // Enum.ToObject, which also accepts numbers that have no named member.
                    var kind = (AnalysisType)Enum.ToObject(typeof(AnalysisType),
                      Convert.ToInt32(row["kind"], CultureInfo.InvariantCulture));
                    analysisKinds.Add(kind);
                  }
                }
                return analysisKinds;
              }
              catch (SqlException ex)
              {
                // The inner handler rolls back before wrapping. If the rollback itself raises a
                // SqlException, the outer handler wraps that exception instead.
                trans.Rollback();
                throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
              }
            }
          }
        }
        catch (SqlException ex)
        {
          throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
        }
      }
    }

    /// <summary>
    /// Same as the overload above, but the helper uses the report queries that also filter by
    /// analysisType.
    /// </summary>
    public IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId,
      IChannel channel,
      IPeriod maximumPeriod,
      AnalysisType analysisType)
    {
      using (DatabaseConnection<SqlConnection> databaseConnection = _factory.Create(true))
      {
        try
        {
          SqlConnection connection = databaseConnection.Open();
          using (SqlCommand cmd = connection.CreateCommand())
          {
            return GetAvailableReportsPeriod(configurationId, channel, maximumPeriod, cmd, analysisType);
          }
        }
        catch (SqlException ex)
        {
          throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
        }
      }
    }

    /// <summary>
    /// Checks whether any report row exists for the configuration and channel, with no time or
    /// analysis-type filter.
    /// </summary>
    public bool IsReportDataAvailable(long configurationDatabaseId, IChannel channel)
    {
      if (channel == null)
      {
        throw new ArgumentNullException("channel");
      }

      using (DatabaseConnection<SqlConnection> databaseConnection = _factory.Create(true))
      {
        try
        {
          SqlConnection connection = databaseConnection.Open();
          using (SqlCommand cmd = connection.CreateCommand())
          {
            // find out channel type
            if (channel.IsAnalog)
            {
              // The analog and digital texts expect differently named channel parameters, so each
              // branch adds its own.
              cmd.CommandText = MSResources.Sql_ExistsAnalogChannelReport;
              cmd.Parameters.AddWithValue("@configurationRef", configurationDatabaseId);
              cmd.Parameters.AddWithValue("@analogChannelRef", channel.DatabaseId);
            }
            else
            {
              cmd.CommandText = MSResources.Sql_ExistsDigitalChannelReport;
              cmd.Parameters.AddWithValue("@configurationRef", configurationDatabaseId);
              cmd.Parameters.AddWithValue("@digitalChannelRef", channel.DatabaseId);
            }

            // ExecuteScalar returns null only when the query yields no rows. A row whose first
            // column is SQL NULL returns DBNull.Value, which is not null and so also counts as
            // available.
            object reader = cmd.ExecuteScalar();
            return (reader != null);
          }
        }
        catch (SqlException ex)
        {
          throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
        }
      }
    }

    /// <summary>
    /// Narrows the existence check to a window and an analysis type, using the same
    /// null-means-absent rule as the overload above.
    /// </summary>
    public bool IsReportDataAvailable(long configurationDatabaseId, 
      IChannel channel, 
      IPeriod period, 
      AnalysisType analysisType)
    {
      if (channel == null)
      {
        throw new ArgumentNullException("channel");
      }

      if (period == null)
      {
        throw new ArgumentNullException("period");
      }

      using (DatabaseConnection<SqlConnection> databaseConnection = _factory.Create(true))
      {
        try
        {
          SqlConnection connection = databaseConnection.Open();
          using (var cmd = connection.CreateCommand())
          {
            // find out channel type
            if (channel.IsAnalog)
            {
              cmd.CommandText = MSResources.Sql_IsAnalogChannelReportAvailable;
              cmd.Parameters.AddWithValue("@configurationRef", configurationDatabaseId);
              cmd.Parameters.AddWithValue("@analogChannelRef", channel.DatabaseId);
              cmd.Parameters.AddWithValue("@startTime", period.StartTime);
              cmd.Parameters.AddWithValue("@stopTime", period.StopTime);
              // The enum value is passed as is, and AddWithValue infers the parameter type from
              // it.
              cmd.Parameters.AddWithValue("@kind", analysisType);
            }
            else
            {
              cmd.CommandText = MSResources.Sql_IsDigitalChannelReportAvailable;
              cmd.Parameters.AddWithValue("@configurationRef", configurationDatabaseId);
              cmd.Parameters.AddWithValue("@digitalChannelRef", channel.DatabaseId);
              cmd.Parameters.AddWithValue("@startTime", period.StartTime);
              cmd.Parameters.AddWithValue("@stopTime", period.StopTime);
              cmd.Parameters.AddWithValue("@kind", analysisType);
            }

            object reader = cmd.ExecuteScalar();
            return (reader != null);
          }
        }
        catch (SqlException ex)
        {
          throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
        }
      }
    }

    /// <summary>
    /// Returns the earliest and latest report timestamps within the window for one analysis type,
    /// with a flag telling whether any were found.
    /// </summary>
    public IMeasurementRangeInfo GetAvailableReportsRange(
      long configurationId, 
      IChannel channel,
      IPeriod maximumPeriod,
      AnalysisType analysisType)
    {
      if (channel == null)
      {
        throw new ArgumentNullException("channel");
      }

      if (maximumPeriod == null)
      {
        throw new ArgumentNullException("maximumPeriod");
      }

      using (DatabaseConnection<SqlConnection> databaseConnection = _factory.Create(true))
      {
        try
        {
          SqlConnection connection = databaseConnection.Open();
          using (SqlCommand cmd = connection.CreateCommand())
          {
            if (channel.IsAnalog)
            {
              cmd.CommandText = MSResources.Sql_SelectMinMaxAnalogChannelReport;
              // Clear has no effect on this freshly created command, since it has no parameters
              // yet.
              cmd.Parameters.Clear();
              cmd.Parameters.AddWithValue("@configurationRef", configurationId);
              cmd.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
              cmd.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
              cmd.Parameters.AddWithValue("@analysisType", analysisType);
              cmd.Parameters.AddWithValue("@analogChannelRef", channel.DatabaseId);
            }
            else
            {
              cmd.CommandText = MSResources.Sql_SelectMinMaxDigitalChannelReport;
              cmd.Parameters.Clear();
              cmd.Parameters.AddWithValue("@configurationRef", configurationId);
              cmd.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
              cmd.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
              cmd.Parameters.AddWithValue("@analysisType", analysisType);
              cmd.Parameters.AddWithValue("@digitalChannelRef", channel.DatabaseId);
            }
            using (var dataSet = new DataSet())
            {
              dataSet.Locale = CultureInfo.InvariantCulture;
              using (var dataAdapter = new SqlDataAdapter(cmd))
              {
                dataAdapter.Fill(dataSet);
              }
              // Columns 0 and 1 hold the earliest and latest timestamps. A row with either bound
              // NULL is treated like an empty result.
              if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0].Rows.Count > 0))
              {
                DataRow row = dataSet.Tables[0].Rows[0];
                if (row.IsNull(0) || row.IsNull(1))
                {
                  // When no reports were found, the requested window comes back together with the
                  // false flag.
                  return new MeasurementRangeInfo(maximumPeriod, false);
                }
                var earliest = (DateTime) row[0];
                var latest = (DateTime) row[1];
              
                return new MeasurementRangeInfo(
                  new Period(earliest, latest), true)
                ;
              }
            }
            // No table or no row gives the same fallback: the window with the flag false.
            return new MeasurementRangeInfo(maximumPeriod, false);
          }
        }
        catch (SqlException ex)
        {
          throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
        }
      }
    }

    #region IMeasurementDatabaseLayer Members

    /// <summary>
    /// Gets available period of events.
    /// </summary>
    /// <param name="configurationId">The configuration id.</param>
    /// <param name="maximumPeriod">The maximum period.</param>
    /// <returns>The period of events available, or null if none was found</returns>
    public IPeriod GetAvailableEventsPeriod(
      long configurationId,
      IPeriod maximumPeriod)
    {
      // Returns the range of stored events for a configuration, or null when the procedure leaves
      // the range untouched.
      if (maximumPeriod == null)
      {
        throw new ArgumentNullException("maximumPeriod");
      }
      // A sentinel period is built with the bounds swapped, so StartTime holds the window's stop
      // and StopTime holds its start. For a window of 06:00–12:00 it sends 12:00 and 06:00.
      IPeriod period = new Period(maximumPeriod.StopTime, maximumPeriod.StartTime);
      using (DatabaseConnection<SqlConnection> databaseConnection = _factory.Create(true))
      {
        try
        {
          SqlConnection connection = databaseConnection.Open();
          using (SqlCommand cmd = connection.CreateCommand())
          {

            // getEventsRange runs as a stored procedure and reports its answer through the two
            // InputOutput parameters rather than a result set.
            cmd.CommandText = @"getEventsRange";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Clear();
            cmd.Parameters.Add(new SqlParameter("configurationId", SqlDbType.BigInt));
            cmd.Parameters[0].Value = configurationId;
            cmd.Parameters.Add(new SqlParameter("earliestTimestamp", SqlDbType.DateTime));
            cmd.Parameters[1].Direction = ParameterDirection.InputOutput;
            cmd.Parameters[1].Value = period.StartTime;
            cmd.Parameters.Add(new SqlParameter("latestTimestamp", SqlDbType.DateTime));
            cmd.Parameters[2].Direction = ParameterDirection.InputOutput;
            cmd.Parameters[2].Value = period.StopTime;

            // After execution the InputOutput parameters hold whatever the procedure wrote back,
            // or their original sentinel values.
            cmd.ExecuteNonQuery();

            var earliest = (DateTime)cmd.Parameters[1].Value;
            var latest = (DateTime)cmd.Parameters[2].Value;
            IPeriod result = new Period(earliest, latest);
            
            // The range is returned only if both bounds differ from the sentinel. With the
            // 06:00–12:00 window, a reply of 07:00/11:00 is returned, while a reply where either
            // value is still 12:00/06:00 falls through to null.
            if ((result.StartTime != period.StartTime) && (result.StopTime != period.StopTime))
            {
              return result;
            }
          }
        }
        catch (SqlException ex)
        {
          throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
        }
      }
      return null;
    }

    /// <summary>
    /// Gets the available time ranges.
    /// </summary>
    /// <param name="configurationId">The configuration id.</param>
    /// <param name="channel">The channel.</param>
    /// <param name="maximumPeriod">The maximum period.</param>
    /// <param name="analysisType">Type of analysis.</param>
    /// <returns>List of periods, that describe a time ranges of reports available.</returns>
    public IList<IExtendedPeriod> GetAvailableTimeRanges(
      long configurationId,
      IChannel channel,
      IPeriod maximumPeriod,
      AnalysisType analysisType)
    {
      // Lists each stored report time range in the window for the channel and analysis type, with
      // its duration and an additional-hour flag.
      if (channel == null)
      {
        throw new ArgumentNullException("channel");
      }

      if (maximumPeriod == null)
      {
        throw new ArgumentNullException("maximumPeriod");
      }

      using (DatabaseConnection<SqlConnection> databaseConnection = _factory.Create(true))
      {
        try
        {
          SqlConnection connection = databaseConnection.Open();
          using (IDbTransaction trans = connection.BeginTransaction(IsolationLevel.ReadCommitted))
          {
            using (SqlCommand cmd = connection.CreateCommand())
            {
              // Enlists the command in the transaction. SqlClient refuses to run a command on a
              // connection with an open transaction unless the command is enlisted.
              cmd.Transaction = trans as SqlTransaction;
              try
              {
                if (channel.IsAnalog)
                {
                  cmd.CommandText = MSResources.Sql_SelectAnalogChannelReportAvailableTimeRanges;
                  cmd.Parameters.Clear();
                  cmd.Parameters.AddWithValue("@configurationRef", configurationId);
                  cmd.Parameters.AddWithValue("@analogChannelRef", channel.DatabaseId);
                  cmd.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
                  cmd.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
                  cmd.Parameters.AddWithValue("@analysisType", analysisType);
                }
                else
                {
                  cmd.CommandText = MSResources.Sql_SelectDigitalChannelReportAvailableTimeRanges;
                  cmd.Parameters.Clear();
                  cmd.Parameters.AddWithValue("@configurationRef", configurationId);
                  cmd.Parameters.AddWithValue("@digitalChannelRef", channel.DatabaseId);
                  cmd.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
                  cmd.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
                  cmd.Parameters.AddWithValue("@analysisType", analysisType);
                }
                using (var dataSet = new DataSet())
                {
                  dataSet.Locale = CultureInfo.InvariantCulture;
                  using (var dataAdapter = new SqlDataAdapter(cmd))
                  {
                    dataAdapter.Fill(dataSet);
                  }
                  // The commit follows the fill, before the rows are converted.
                  trans.Commit();
                  // With a table present, each row becomes one ExtendedPeriod in row order. An
                  // empty table yields an empty list.
                  if (dataSet.Tables.Count > 0)
                  {
                    IList<IExtendedPeriod> result = new List<IExtendedPeriod>();
                    foreach(DataRow row in dataSet.Tables[0].Rows)
                    {
                      IPeriod period = new Period(
                        (DateTime)row["startTime"],
                        (DateTime)row["stopTime"]
                        );
                      // new TimeSpan(long) reads the duration column as ticks of 100 ns, so
                      // 36000000000 becomes one hour.
                      var extendedPeriod = new ExtendedPeriod(period)
                                             {
                                               TimePeriod = new TimeSpan(
                                                 Convert.ToInt64(row["duration"],
                                                                 CultureInfo.InvariantCulture))
                                             };
                      // The flags column is read as a single byte and interpreted only through
                      // DatabaseHelper.IsAdditionalHour.
                      byte flags = Convert.ToByte(row["flags"],
                                                  CultureInfo.InvariantCulture);
                      extendedPeriod.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);
                      result.Add(extendedPeriod);
                    }
                    return result;
                  }
                }

              }
              catch (SqlException ex)
              {
                trans.Rollback();
                throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
              }
            }
          }
        }
        catch (SqlException ex)
        {
          throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
        }
        catch(InvalidOperationException ex)
        {
          throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
        }
      }
      // Reached only when the fill produced no table at all.
      return new List<IExtendedPeriod>();
    }

    #endregion
  }
}
