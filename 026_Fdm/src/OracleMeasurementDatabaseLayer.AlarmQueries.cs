/*
 * Reads alarm reports of a configuration from Oracle, and finds or creates the analysis row a
 * report belongs to. SelectAlarmReports picks one of three resource queries from its arguments and
 * fills a DataSet inside a read-committed transaction. It then turns each row into an AlarmReport,
 * linking the report's limit from the configuration and checking its stored checksum. The two
 * GetAnalysisId overloads share a select-then-insert sequence: the first builds its own command in
 * the caller's transaction and runs the lock statement first, while the second reuses the caller's
 * command and runs no lock. SelectAlarmReports wraps Oracle errors in DatabaseException; the
 * GetAnalysisId overloads let them reach the caller.
 */
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;

using Oracle.DataAccess.Client;

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
  internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
  {
    /// <summary>
    /// Selects the alarm reports of a configuration, either by period (optionally filtered by kind)
    /// or, when a stop id and a maximum count are given, starting at the given report.
    /// </summary>
    private DatabaseResultList<IAlarmReport> SelectAlarmReports( IConfiguration configuration, IPeriod period, AnalysisType kind, Boolean isKindAvailable, Int64? reportStopId, Int32? maxResults )
    {
      using ( var databaseConnection = _factory.Create( true ) )
      {
        try
        {
          OracleConnection connection = databaseConnection.Open( );

          // The command must be enlisted in the transaction opened here before it runs; both are
          // disposed by the using blocks, after Commit or Rollback.
          using ( OracleTransaction transaction = connection.BeginTransaction( IsolationLevel.ReadCommitted ) )
          using ( OracleCommand command = connection.CreateCommand( ) )
          {
            command.Transaction = transaction;

            try
            {
              // The stop-id form wins when both values are present, and period and kind are then
              // ignored, so period may be null only in that case.
              if ( reportStopId.HasValue && maxResults.HasValue )
              {
                command.CommandText = ORResources.Sql_SelectAlarmReportsByStopId;
                // The command binds parameters by position by default, so they are added in the
                // order of the placeholders in each query text.
                command.Parameters.Add( ":configurationRef", configuration.DatabaseId );
                command.Parameters.Add( ":id", reportStopId.Value );
                command.Parameters.Add( ":maxResults", maxResults.Value );
              }
              else if ( isKindAvailable )
              {
                command.CommandText = ORResources.Sql_SelectAlarmReportsWithKind;
                command.Parameters.Add( ":configurationRef", configuration.DatabaseId );
                command.Parameters.Add( ":startTime", period.StartTime );
                command.Parameters.Add( ":stopTime", period.StopTime );
                // Kind is sent as Int32 here, while the analysis queries below send it as Byte.
                command.Parameters.Add( ":kind", ( Int32 )kind );
              }
              else
              {
                command.CommandText = ORResources.Sql_SelectAlarmReports;
                command.Parameters.Add( ":configurationRef", configuration.DatabaseId );
                command.Parameters.Add( ":startTime", period.StartTime );
                command.Parameters.Add( ":stopTime", period.StopTime );
              }

              using ( var dataSet = new DataSet( ) )
              {
                dataSet.Locale = CultureInfo.InvariantCulture;

                using ( var adapter = new OracleDataAdapter( command ) )
                {
                  adapter.Fill( dataSet );
                }

                // The read is committed before the rows are converted, so an error while
                // converting them has nothing to roll back.
                transaction.Commit( );

                // No table or no rows falls through to the empty, valid result at the end of the
                // method.
                if ( dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0 )
                {
                  var reports = new List<IAlarmReport>( );
                  // Looks up the configuration's limits by DatabaseId; two limits with the same id
                  // make Add throw ArgumentException, which none of the catches below handle.
                  var limits = new Dictionary<Int64, ILimit>( configuration.Limits.Count );

                  foreach ( ILimit limit in configuration.Limits )
                  {
                    limits.Add( limit.DatabaseId, limit );
                  }

                  // One bad row marks the whole list invalid, while every row is still returned.
                  Boolean isValid = true;

                  foreach ( DataRow row in dataSet.Tables[0].Rows )
                  {
                    var report = new AlarmReport( );
                    report.DatabaseId = Convert.ToInt64( row["id"], CultureInfo.InvariantCulture );
                    report.StartTime = ( DateTime )row["startTime"];
                    // Offsets and duration are stored as ticks: 36,000,000,000 gives a one-hour
                    // TimeSpan.
                    report.StartTimeOffset = new TimeSpan( Convert.ToInt64( row["startTimeOffset"], CultureInfo.InvariantCulture ) );
                    report.StopTime = ( DateTime )row["stopTime"];
                    report.StopTimeOffset = new TimeSpan( Convert.ToInt64( row["stopTimeOffset"], CultureInfo.InvariantCulture ) );
                    // Enum.ToObject accepts any number, so a stored kind with no declared member
                    // still converts without error.
                    report.AnalysisKind = ( AnalysisType )Enum.ToObject( typeof( AnalysisType ), Convert.ToInt32( row["kind"], CultureInfo.InvariantCulture ) );
                    report.DataIntegrity = ( DataIntegrityType )Enum.ToObject( typeof( DataIntegrityType ), Convert.ToByte( row["dataIntegrity"], CultureInfo.InvariantCulture ) );
                    report.FailureCount = Convert.ToUInt32( row["limitFailureCount"], CultureInfo.InvariantCulture );
                    report.FailureDuration = Convert.ToUInt32( row["limitFailureDuration"], CultureInfo.InvariantCulture );
                    report.TimePeriod = new TimeSpan( Convert.ToInt64( row["duration"], CultureInfo.InvariantCulture ) );

                    Byte flags = Convert.ToByte( row["flags"], CultureInfo.InvariantCulture );
                    report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour( flags );

                    Int64 limitSettingsRef = Convert.ToInt64( row["limitSettingsRef"], CultureInfo.InvariantCulture );

                    // A limit that is not in the configuration leaves the report's Limit as the
                    // new AlarmReport had it.
                    if ( limits.ContainsKey( limitSettingsRef ) )
                    {
                      report.Limit = limits[limitSettingsRef];
                    }

                    Int32 storedChecksum = Convert.ToInt32( row["crc"], CultureInfo.InvariantCulture );
                    // Calculated after every field above is set, from the report as built here.
                    Int32 calculatedChecksum = Checksum.CalculateChecksum( ( IAlarmReport )report );

                    // A report already marked checksum-invalid in the database stays invalid even
                    // when the two checksums agree.
                    if ( storedChecksum != calculatedChecksum || report.DataIntegrity.IsChecksumInvalid( ) )
                    {
                      // The flag is added to the stored integrity bits, not put in their place.
                      report.DataIntegrity = report.DataIntegrity | DataIntegrityType.ChecksumInvalid;
                      isValid = false;
                    }

                    reports.Add( report );
                  }

                  return new DatabaseResultList<IAlarmReport>( reports, isValid );
                }
              }
            }
            catch ( OracleException exception )
            {
              // Rolls back only on an OracleException from the command work; the wrapped exception
              // is then thrown on.
              transaction.Rollback( );
              throw new DatabaseException( ORResources.Txt_DatabaseError, exception );
            }
          }
        }
        catch ( OracleException exception )
        {
          // Catches an OracleException from opening the connection or starting the transaction.
          throw new DatabaseException( ORResources.Txt_DatabaseError, exception );
        }
        catch ( InvalidOperationException exception )
        {
          throw new DatabaseException( ORResources.Txt_DatabaseError, exception );
        }
      }

      // Reached only when the query returned no rows.
      return new DatabaseResultList<IAlarmReport>( new List<IAlarmReport>( 0 ), true );
    }

    /// <summary>
    /// Returns the id of the matching analysis, locking the analysis table first and inserting a new analysis if none exists.
    /// </summary>
    private static Int64 GetAnalysisId( OracleConnection connection, OracleTransaction transaction, Int64 configurationId, DateTime startTime, TimeSpan startTimeOffset, DateTime stopTime, TimeSpan stopTimeOffset, AnalysisType kind, TimeSpan duration, Boolean isAdditionalHour )
    {
      // A new command in the caller's connection and transaction; the caller commits or rolls
      // back.
      using ( OracleCommand command = connection.CreateCommand( ) )
      {
        command.Transaction = transaction;
        // Runs before the lookup, in the same transaction, so the select and any insert below come
        // after it.
        command.CommandText = ORResources.Sql_LockAnalysisTable;
        command.ExecuteNonQuery( );

        command.CommandText = ORResources.Sql_SelectAnalysisId;
        // The match uses configuration, start, stop, kind, flags and duration; the offsets are not
        // compared, so analyses that differ only in offset resolve to one row.
        command.Parameters.Add( ":configurationRef", configurationId );
        command.Parameters.Add( ":startTime", startTime );
        command.Parameters.Add( ":stopTime", stopTime );
        command.Parameters.Add( ":kind", ( Byte )kind );
        command.Parameters.Add( ":flags", DatabaseHelper.ReportFlagsToByte( isAdditionalHour ) );
        // Duration is sent as ticks: 15 minutes is 9,000,000,000.
        command.Parameters.Add( ":duration", duration.Ticks );

        using ( var dataSet = new DataSet( ) )
        {
          dataSet.Locale = CultureInfo.InvariantCulture;

          using ( var adapter = new OracleDataAdapter( command ) )
          {
            adapter.Fill( dataSet );
          }

          if ( dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0 )
          {
            // When several rows match, the id of the first one is returned.
            DataRow row = dataSet.Tables[0].Rows[0];
            return Convert.ToInt64( row["id"], CultureInfo.InvariantCulture );
          }
        }

        command.CommandText = ORResources.Sql_InsertAnalysis;
        // The select's six parameters are still attached; without clearing them, positional
        // binding would hand them to the insert's placeholders.
        command.Parameters.Clear( );
        command.Parameters.Add( ":configurationRef", configurationId );
        command.Parameters.Add( ":startTime", startTime );
        command.Parameters.Add( ":startTimeOffset", startTimeOffset.Ticks );
        command.Parameters.Add( ":stopTime", stopTime );
        command.Parameters.Add( ":stopTimeOffset", stopTimeOffset.Ticks );
        command.Parameters.Add( ":kind", ( Byte )kind );
        command.Parameters.Add( ":duration", duration.Ticks );
        command.Parameters.Add( ":flags", DatabaseHelper.ReportFlagsToByte( isAdditionalHour ) );

        // The unnamed output parameter is added last, so it receives the value of the insert's
        // last placeholder; the value comes back as a Decimal and is narrowed to Int64, so 42m
        // gives 42.
        using ( var idParameter = new OracleParameter( ) )
        {
          idParameter.DbType = DbType.Decimal;
          idParameter.Direction = ParameterDirection.Output;
          command.Parameters.Add( idParameter );
          command.ExecuteNonQuery( );

          return ( Int64 )( Decimal )idParameter.Value;
        }
      }
    }

    /// <summary>
    /// Returns the id of the matching analysis using the given command, inserting a new analysis if none exists.
    /// </summary>
    private static Int64 GetAnalysisId( OracleCommand command, Int64 configurationId, DateTime startTime, TimeSpan startTimeOffset, DateTime stopTime, TimeSpan stopTimeOffset, AnalysisType kind, TimeSpan duration, Boolean isAdditionalHour )
    {
      // The caller's command is used as it stands, with its connection and transaction; no lock
      // statement is run here.
      command.CommandText = ORResources.Sql_SelectAnalysisId;
      // Clears whatever the caller left on the command, so only the six lookup parameters are
      // bound.
      command.Parameters.Clear( );
      command.Parameters.Add( ":configurationRef", configurationId );
      command.Parameters.Add( ":startTime", startTime );
      command.Parameters.Add( ":stopTime", stopTime );
      command.Parameters.Add( ":kind", ( Byte )kind );
      command.Parameters.Add( ":flags", DatabaseHelper.ReportFlagsToByte( isAdditionalHour ) );
      command.Parameters.Add( ":duration", duration.Ticks );

      using ( var dataSet = new DataSet( ) )
      {
        dataSet.Locale = CultureInfo.InvariantCulture;

        using ( var adapter = new OracleDataAdapter( command ) )
        {
          adapter.Fill( dataSet );
        }

        if ( dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0 )
        {
          DataRow row = dataSet.Tables[0].Rows[0];
          return Convert.ToInt64( row["id"], CultureInfo.InvariantCulture );
        }
      }

      command.CommandText = ORResources.Sql_InsertAnalysis;
      command.Parameters.Clear( );
      command.Parameters.Add( ":configurationRef", configurationId );
      command.Parameters.Add( ":startTime", startTime );
      command.Parameters.Add( ":startTimeOffset", startTimeOffset.Ticks );
      command.Parameters.Add( ":stopTime", stopTime );
      command.Parameters.Add( ":stopTimeOffset", stopTimeOffset.Ticks );
      command.Parameters.Add( ":kind", ( Byte )kind );
      command.Parameters.Add( ":duration", duration.Ticks );
      command.Parameters.Add( ":flags", DatabaseHelper.ReportFlagsToByte( isAdditionalHour ) );

      using ( var idParameter = new OracleParameter( ) )
      {
        idParameter.DbType = DbType.Decimal;
        idParameter.Direction = ParameterDirection.Output;
        command.Parameters.Add( idParameter );
        command.ExecuteNonQuery( );

        // On return the command still holds the insert text and its parameters, so a caller that
        // reuses it has to set both again.
        return ( Int64 )( Decimal )idParameter.Value;
      }
    }
  }
}
