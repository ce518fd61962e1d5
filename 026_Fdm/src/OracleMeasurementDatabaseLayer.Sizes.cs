/*
 * Estimates storage sizes for one device by counting its rows in the Oracle database and
 * multiplying each count by a fixed per-row factor. Each public method opens its own connection
 * and a read-committed transaction, does its counting, commits and returns the product. On failure
 * it rolls back and rethrows as DatabaseException. Event and logbook sizes each come from one
 * stored-procedure call. Value and report sizes instead walk every configuration and channel of
 * the device, calling per-channel helpers on one shared command and summing their
 * MeasurementCount. ReadAnalysisRef is a separate lookup that maps a report's time window and kind
 * to an analysis row id.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Reports = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;
using System.Globalization;
using System.Data;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
  internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
  {
    /// <summary>
    /// Returns the stored event count of the device times 151. A null device fails at once, before
    /// any connection is created.
    /// </summary>
    public long GetEventSize(IDevice device)
    {
      if (device == null)
      {
        throw new ArgumentNullException("device");
      }

      // The connection wrapper is disposed by the using block whatever the outcome. The outer try
      // wraps OracleException and InvalidOperationException raised by Open or BeginTransaction. A
      // DatabaseException thrown by the inner catches is not one of those types, so it passes
      // straight out.
      using (DatabaseConnection<OracleConnection> dbConnection = this._factory.Create(true))
      {
        try
        {
          OracleConnection conn = dbConnection.Open();

          // The procedure call runs inside this transaction so that the commit or rollback below
          // applies to it.
          using (OracleTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted))
          {
            using (OracleCommand command = conn.CreateCommand())
            {
              command.Transaction = trans;
              // With CommandType.StoredProcedure, CommandText is taken as a procedure name rather
              // than SQL text.
              command.CommandType = CommandType.StoredProcedure;

              try
              {
                command.CommandText = "getConfigurationEventSize";
                // Later lines reach the parameters by index, so the order of the Add calls
                // matters: index 0 is the input device id and index 1 is the output count.
                command.Parameters.Clear();
                command.Parameters.Add(new OracleParameter("deviceId", OracleDbType.Int64));
                command.Parameters[0].Value = device.DatabaseId;
                command.Parameters.Add(new OracleParameter("eventCount", OracleDbType.Int32));
                command.Parameters[1].Direction = ParameterDirection.Output;

                command.ExecuteNonQuery();

                // After ExecuteNonQuery the output value is read as an OracleDecimal, then
                // converted to long with the invariant culture.
                OracleDecimal value = (OracleDecimal)command.Parameters[1].Value;
                long count = Convert.ToInt64(value.Value, CultureInfo.InvariantCulture);

                // The commit runs before the return, so the read-only transaction is closed on the
                // success path.
                trans.Commit();

                // For example, 20 stored events give 20 * 151 = 3020.
                return count * 151L;
              }
              catch (OracleException ex)
              {
                // Both inner catches roll back before wrapping, so the transaction never stays
                // open when an exception leaves the method. The error gets the resource message,
                // with the original exception as the inner one.
                trans.Rollback();
                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
              }
              catch (DatabaseException ex)
              {
                trans.Rollback();
                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
              }
            }
          }
        }
        catch (OracleException ex)
        {
          // Reached only by errors from Open, BeginTransaction or CreateCommand, which happen
          // before any transaction exists to roll back.
          throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
        }
        catch (InvalidOperationException ex)
        {
          throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
        }
      }
    }

    /// <summary>
    /// Same flow as GetEventSize, but it calls getConfigurationLogbookSize and reads the
    /// logbookCount output.
    /// </summary>
    public long GetLogbookSize(IDevice device)
    {
      if (device == null)
      {
        throw new ArgumentNullException("device");
      }

      using (DatabaseConnection<OracleConnection> dbConnection = this._factory.Create(true))
      {
        try
        {
          OracleConnection conn = dbConnection.Open();

          using (OracleTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted))
          {
            using (OracleCommand command = conn.CreateCommand())
            {
              command.Transaction = trans;
              command.CommandType = CommandType.StoredProcedure;

              try
              {
                command.CommandText = "getConfigurationLogbookSize";
                command.Parameters.Clear();
                command.Parameters.Add(new OracleParameter("deviceId", OracleDbType.Int64));
                command.Parameters[0].Value = device.DatabaseId;
                command.Parameters.Add(new OracleParameter("logbookCount", OracleDbType.Int32));
                command.Parameters[1].Direction = ParameterDirection.Output;

                command.ExecuteNonQuery();

                OracleDecimal value = (OracleDecimal)command.Parameters[1].Value;
                long count = Convert.ToInt64(value.Value, CultureInfo.InvariantCulture);

                trans.Commit();

                // For example, 5 logbook entries give 755.
                return count * 151L;
              }
              catch (OracleException ex)
              {
                trans.Rollback();
                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
              }
              catch (DatabaseException ex)
              {
                trans.Rollback();
                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
              }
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
    }

    /// <summary>
    /// Sums MeasurementCount over every analog channel in every configuration of the device, over
    /// Period.AllDataAvailable, and returns the sum times 16. A device with no configurations or no
    /// analog channels yields 0.
    /// </summary>
    public long GetAnalogValueSize(IDevice device)
    {
      if (device == null)
      {
        throw new ArgumentNullException("device");
      }

      using (DatabaseConnection<OracleConnection> dbConnection = this._factory.Create(true))
      {
        try
        {
          OracleConnection conn = dbConnection.Open();

          using (OracleTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted))
          {
            using (OracleCommand command = conn.CreateCommand())
            {
              // One command, bound to the transaction, is handed to GetAvailableMeasurementsPeriod
              // for each channel, so all lookups share this connection and transaction.
              // CommandType is left at its default here.
              command.Transaction = trans;

              try
              {
                long valueCount = 0;

                // The count is a long and accumulates across configurations, so a channel that
                // appears in two configurations is counted once for each.
                foreach (IConfiguration configuration in device.Configurations)
                {
                  foreach (IChannel channel in configuration.Channels)
                  {
                    if (channel.IsAnalog)
                    {
                      // A DatabaseException from this helper is caught below: the transaction is
                      // rolled back and the exception is wrapped again.
                      IMeasurementSizeInfo info = GetAvailableMeasurementsPeriod(channel, Period.AllDataAvailable, command);
                      valueCount = valueCount + info.MeasurementCount;
                    }
                  }
                }

                trans.Commit();

                // For example, 1000 analog measurements give 16000.
                return valueCount * 16L;
              }
              catch (OracleException ex)
              {
                trans.Rollback();
                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
              }
              catch (DatabaseException ex)
              {
                trans.Rollback();
                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
              }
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
    }

    /// <summary>
    /// Mirror of GetAnalogValueSize for channels where IsAnalog is false, with a factor of 14. For
    /// example, 1000 values give 14000.
    /// </summary>
    public long GetDigitalValueSize(IDevice device)
    {
      if (device == null)
      {
        throw new ArgumentNullException("device");
      }

      using (DatabaseConnection<OracleConnection> dbConnection = this._factory.Create(true))
      {
        try
        {
          OracleConnection conn = dbConnection.Open();

          using (OracleTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted))
          {
            using (OracleCommand command = conn.CreateCommand())
            {
              command.Transaction = trans;

              try
              {
                long valueCount = 0;

                foreach (IConfiguration configuration in device.Configurations)
                {
                  foreach (IChannel channel in configuration.Channels)
                  {
                    if (!channel.IsAnalog)
                    {
                      IMeasurementSizeInfo info = GetAvailableMeasurementsPeriod(channel, Period.AllDataAvailable, command);
                      valueCount = valueCount + info.MeasurementCount;
                    }
                  }
                }

                trans.Commit();

                return valueCount * 14L;
              }
              catch (OracleException ex)
              {
                trans.Rollback();
                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
              }
              catch (DatabaseException ex)
              {
                trans.Rollback();
                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
              }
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
    }

    /// <summary>
    /// Sums report counts rather than raw measurement counts for every analog channel, over all
    /// available data, and returns the sum times 256.
    /// </summary>
    public long GetAnalogChannelReportSize(IDevice device)
    {
      if (device == null)
      {
        throw new ArgumentNullException("device");
      }

      using (DatabaseConnection<OracleConnection> dbConnection = this._factory.Create(true))
      {
        try
        {
          OracleConnection conn = dbConnection.Open();

          using (OracleTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted))
          {
            using (OracleCommand command = conn.CreateCommand())
            {
              command.Transaction = trans;

              try
              {
                long valueCount = 0;

                foreach (IConfiguration configuration in device.Configurations)
                {
                  foreach (IChannel channel in configuration.Channels)
                  {
                    if (channel.IsAnalog)
                    {
                      // Unlike the measurement lookup, the report lookup also takes the
                      // configuration's database id, so each channel is counted within the
                      // configuration it is listed under.
                      IMeasurementSizeInfo info = GetAvailableReportsPeriod(configuration.DatabaseId, channel, Period.AllDataAvailable, command);
                      valueCount = valueCount + info.MeasurementCount;
                    }
                  }
                }

                trans.Commit();

                // For example, 3 analog reports give 768.
                return valueCount * 256L;
              }
              catch (OracleException ex)
              {
                trans.Rollback();
                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
              }
              catch (DatabaseException ex)
              {
                trans.Rollback();
                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
              }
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
    }

    /// <summary>
    /// Mirror of GetAnalogChannelReportSize for channels where IsAnalog is false, with a factor of
    /// 119. For example, 3 reports give 357.
    /// </summary>
    public long GetDigitalChannelReportSize(IDevice device)
    {
      if (device == null)
      {
        throw new ArgumentNullException("device");
      }

      using (DatabaseConnection<OracleConnection> dbConnection = this._factory.Create(true))
      {
        try
        {
          OracleConnection conn = dbConnection.Open();

          using (OracleTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted))
          {
            using (OracleCommand command = conn.CreateCommand())
            {
              command.Transaction = trans;

              try
              {
                long valueCount = 0;

                foreach (IConfiguration configuration in device.Configurations)
                {
                  foreach (IChannel channel in configuration.Channels)
                  {
                    if (!channel.IsAnalog)
                    {
                      IMeasurementSizeInfo info = GetAvailableReportsPeriod(configuration.DatabaseId, channel, Period.AllDataAvailable, command);
                      valueCount = valueCount + info.MeasurementCount;
                    }
                  }
                }

                trans.Commit();

                return valueCount * 119L;
              }
              catch (OracleException ex)
              {
                trans.Rollback();
                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
              }
              catch (DatabaseException ex)
              {
                trans.Rollback();
                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
              }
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
    }

    /// <summary>
    /// Looks up the id of the analysis row that matches a report's configuration, start, stop,
    /// kind, flags and duration, and returns -1 if no row matches. The GetReports methods use it to
    /// turn their last returned report into a stop id.
    /// </summary>
    private long ReadAnalysisRef(long configDatabaseId, IReportBase report)
    {
      // This opens its own connection without a transaction, separate from any connection the
      // caller may hold. Only OracleException is wrapped here.
      using (DatabaseConnection<OracleConnection> dbConnection = this._factory.Create(true))
      {
        try
        {
          OracleConnection conn = dbConnection.Open();

          using (OracleCommand command = conn.CreateCommand())
          {
            command.CommandText = Jalvirio.Fdm.Database.OracleAdapter.Properties.ORResources.Sql_SelectAnalysisId;
            command.Parameters.Add(":configurationRef", configDatabaseId);
            command.Parameters.Add(":startTime", report.StartTime);
            command.Parameters.Add(":stopTime", report.StopTime);
            // Kind and flags are passed as bytes, and the flags byte is built from
            // IsAdditionalHour alone, so the stored flags must match that encoding for the lookup
            // to hit.
            command.Parameters.Add(":kind", (byte)report.AnalysisKind);
            command.Parameters.Add(":flags", DatabaseHelper.ReportFlagsToByte(report.IsAdditionalHour));
            // Duration is compared as a tick count, that is as 100-nanosecond units of the
            // report's TimePeriod.
            command.Parameters.Add(":duration", report.TimePeriod.Ticks);

            using (DataSet dataSet = new DataSet())
            {
              dataSet.Locale = CultureInfo.InvariantCulture;

              using (OracleDataAdapter adapter = new OracleDataAdapter(command))
              {
                adapter.Fill(dataSet);
              }

              // If several rows match, only the first row's id is used.
              if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
              {
                DataRow row = dataSet.Tables[0].Rows[0];
                long partRef = Convert.ToInt64(row["id"], CultureInfo.InvariantCulture);
                return partRef;
              }
            }
          }
        }
        catch (OracleException ex)
        {
          throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
        }
      }

      // Reached when the query returns no table or no rows.
      return -1;
    }
  }
}
