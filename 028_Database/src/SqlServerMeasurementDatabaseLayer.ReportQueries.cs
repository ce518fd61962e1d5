/*
 * Loads stored report rows for one channel from SQL Server and turns each row into a
 * digital-channel, external-water or waste-water report object, checking every row against its
 * stored checksum. All three methods follow the same path. Each gets a connection from _factory,
 * opens a read-committed transaction and picks a query from MSResources: a paged query by report
 * id when a stop id and a row limit are both given, otherwise a query over the period. Each then
 * fills a DataSet, commits and maps the first table's rows. The result list carries the reports
 * and a flag that stays true only if no row failed the integrity check; SqlException and
 * InvalidOperationException are rethrown as DatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    internal partial class SqlServerMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
		#region Fields


		#endregion Fields

		#region Methods

		/// <summary>
		/// Reads digital-channel reports for one channel and one configuration. There are four
		/// query variants: paged by stop id, by stop time with kind, by period with kind, and by
		/// period only. This is the only method of the three that filters by configurationId and
		/// the only one with a stop-time variant. If the query yields no result table, an empty
		/// list marked valid is returned.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "DataSet is disposed by using-statement")]
		private DatabaseResultList<IDigitalChannelReport> SelectDigitalChannelReports(IChannel digitalChannel, long configurationId, IPeriod period, AnalysisType kind, bool isKindAvailable, bool isStopTimeSelected, long? reportStopId, int? maxResults)
        {
            // The connection is disposed when this block ends, including on the early return from
            // inside the nested blocks.
            using (DatabaseConnection<SqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    // Open and BeginTransaction are outside the inner try, so their failures skip
                    // the rollback and reach the outer SqlException and InvalidOperationException
                    // handlers.
                    SqlConnection sqlConnection = connection.Open();
                    using (SqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (SqlCommand sqlCommand = sqlConnection.CreateCommand())
                        {
                            // The command must be enlisted in the transaction, because SqlClient
                            // refuses to run a command without one on a connection that has a
                            // pending local transaction.
                            sqlCommand.Transaction = transaction;
                            try
                            {
	                            // Both values are needed for the paged query. For example,
	                            // reportStopId = 500 with maxResults = null falls through to the
	                            // period query, and the stop id is ignored.
	                            if (reportStopId.HasValue && maxResults.HasValue)
	                            {
		                            // In this branch period, kind and both flags are not read;
		                            // only the channel, configuration, stop id and row limit go to
		                            // the query.
		                            sqlCommand.CommandText = MSResources.Sql_SelectDigitalChannelReportByStopId;
                                    sqlCommand.Parameters.AddWithValue("@digitalChannelRef", digitalChannel.DatabaseId);
                                    sqlCommand.Parameters.AddWithValue("@configurationRef", configurationId);
		                            sqlCommand.Parameters.AddWithValue("@id", reportStopId.Value);
		                            sqlCommand.Parameters.AddWithValue("@maxResults", maxResults.Value);
	                            }
	                            else
	                            {
		                            // isStopTimeSelected is checked before isKindAvailable, so
		                            // when it is true the kind filter is always sent, even if
		                            // isKindAvailable is false.
		                            if (isStopTimeSelected)
		                            {
		                             	sqlCommand.CommandText = MSResources.Sql_SelectDigitalChannelReportWithKindByStopTime;
		                                sqlCommand.Parameters.AddWithValue("@kind", kind);
		                            }
		                            else if (isKindAvailable)
		                            {
		                                sqlCommand.CommandText = MSResources.Sql_SelectDigitalChannelReportWithKind;
		                                sqlCommand.Parameters.AddWithValue("@kind", kind);
		                            }
		                            else
		                            {
		                                // Without kind, reports of every analysis kind in the
		                                // period are returned; the kind argument is not sent.
		                                sqlCommand.CommandText = MSResources.Sql_SelectDigitalChannelReport;
		                            }

                                    // These parameters are shared by all three period variants and
                                    // are added after the command text is chosen; SqlClient binds
                                    // them by name, so their order does not matter.
                                    sqlCommand.Parameters.AddWithValue("@digitalChannelRef", digitalChannel.DatabaseId);
                                    sqlCommand.Parameters.AddWithValue("@configurationRef", configurationId);
		                            sqlCommand.Parameters.AddWithValue("@startTime", period.StartTime);
		                            sqlCommand.Parameters.AddWithValue("@stopTime", period.StopTime);
	                            }

	                            // The invariant locale keeps the DataSet's culture-sensitive
	                            // operations independent of the thread's current culture.
	                            using (DataSet dataSet = new DataSet {Locale = CultureInfo.InvariantCulture})
	                            {
                                    using (SqlDataAdapter dataAdapter = new SqlDataAdapter(sqlCommand))
                                    {
                                        // Fill leaves an already open connection open, so the
                                        // transaction is still usable for the commit that follows.
                                        dataAdapter.Fill(dataSet);
                                    }

                                    // The commit comes before the rows are mapped, so a cast
                                    // failure during mapping happens after the transaction has
                                    // ended. Such failures are not SqlException or
                                    // InvalidOperationException and propagate unwrapped.
                                    transaction.Commit();

                                    // If there is no result table, control leaves the using blocks
                                    // and reaches the empty, valid result at the end of the
                                    // method.
                                    if (dataSet.Tables.Count > 0)
                                    {
	                                    List<IDigitalChannelReport> reports = new List<IDigitalChannelReport>();
	                                    // Starts true and is only ever set to false, so a single
	                                    // failing row marks the whole list as invalid.
	                                    bool isIntegrityValid = true;
	                               
		                                foreach (DataRow row in dataSet.Tables[0].Rows)
		                                {
		                                	// The direct casts unbox and need exact column types:
		                                	// bigint for the ids and tick offsets, float for the
		                                	// counters, tinyint for precision. A DBNull value
		                                	// throws InvalidCastException. Enum.ToObject does not
		                                	// check that the stored number is a defined member.
		                                	// Offsets and duration are tick counts, where
		                                	// 10,000,000 ticks equal one second.
		                                	DigitalChannelReport report = new DigitalChannelReport
		                                	                              	{
		                                	                              	    DatabaseId = (long) row["id"],
		                                	                              	    Channel = digitalChannel,
		                                	                              	    StartTime = (DateTime) row["startTime"],
		                                	                              	    StartTimeOffset = new TimeSpan((long) row["startTimeOffset"]),
		                                	                              	    StopTime = (DateTime) row["stopTime"],
		                                	                              	    StopTimeOffset = new TimeSpan((long) row["stopTimeOffset"]),
		                                	                              	    AnalysisKind = (AnalysisType) Enum.ToObject(typeof (AnalysisType), row["kind"]),
		                                	                              	    DataIntegrity = (DataIntegrityType) Enum.ToObject(typeof (DataIntegrityType), row["dataIntegrity"]),
		                                	                              	    Counter = (double) row["counterValue"],
		                                	                              	    TotalCounter = (double) row["totalCounterValue"],
		                                	                              	    Precision = (byte) row["precision"],
		                                	                              	    CounterState = (StateType) Enum.ToObject(typeof (StateType), row["counterState"]),
		                                	                              	    CounterLimit = (LimitType) Enum.ToObject(typeof (LimitType), row["counterLimit"]),
		                                	                              	    CounterMode = (CounterType) Enum.ToObject(typeof (CounterType), row["counterMode"]),
		                                	                              	    TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
		                                	                              	};
		                                		
		                                	// Convert.ToByte accepts any numeric column type but
		                                	// throws OverflowException for values above 255.
		                                	byte flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
			                                report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);

		                                    // The stored checksum column must hold an int, or the
		                                    // unboxing cast fails.
		                                    Int32 validityChecksum = (int) row["crc"];
		                                    // The checksum is recomputed from the mapped report
		                                    // object, not from the raw row, so it reflects every
		                                    // property set above.
		                                    Int32 actualChecksum = Checksum.CalculateChecksum(report);

		                                    // A row is also flagged when its stored integrity
		                                    // already says the checksum is invalid, even if the
		                                    // two checksums match. OR-ing the flag in again is
		                                    // harmless.
		                                    if (validityChecksum != actualChecksum || report.DataIntegrity.IsChecksumInvalid())
		                                    {
		                                    	report.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
		                                    	
		                                        isIntegrityValid = false;
		                                    }
			                                   
			                                // Failing rows are still returned, with the
			                                // ChecksumInvalid flag set so callers can tell them
			                                // apart.
			                                reports.Add(report);
		                                }

		                                // Returning here disposes the DataSet, command,
		                                // transaction and connection in reverse order as each
		                                // using block exits.
		                                return new DatabaseResultList<IDigitalChannelReport>(reports, isIntegrityValid);
                                    }
	                            }
                            }
                            catch (SqlException sqlException)
                            {
                                // The rollback covers only SqlExceptions raised while the command
                                // runs or commits. If Rollback itself throws, the outer handlers
                                // wrap that exception instead.
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, sqlException);
                            }
                        }
                    }
                }
                catch (SqlException sqlException)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlException);
                }
                catch (InvalidOperationException invalidOperationException)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, invalidOperationException);
                }
            }

            // Reached only when the query produced no result table.
            return new DatabaseResultList<IDigitalChannelReport>(new List<IDigitalChannelReport>(), true);
        }

        /// <summary>
        /// Reads external-water reports for one channel, with the channel type from
        /// DatabaseHelper.GetChannelType added to every query. There is no configuration filter and
        /// no stop-time variant: it is either paged by stop id and row limit, or by period with an
        /// optional kind filter. An empty, valid list is returned when there is no result table.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "DataSet is disposed by using-statement")]
        private DatabaseResultList<IExternalWaterReport> SelectExternalWaterReports(IChannel channel, IPeriod period, AnalysisType kind, bool isKindAvailable, long? reportStopId, int? maxResults)
		{
		    using (DatabaseConnection<SqlConnection> connection = _factory.Create(true))
		    {
		        try
		        {
		            SqlConnection sqlConnection = connection.Open();
		            using (SqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
		            {
		                using (SqlCommand sqlCommand = sqlConnection.CreateCommand())
		                {
		                    sqlCommand.Transaction = transaction;
		                    try
		                    {
		                        // As in the digital-channel query, the paged variant needs both
		                        // values; if either is missing, the period query is used.
		                        if (reportStopId.HasValue && maxResults.HasValue)
		                        {
		                            sqlCommand.CommandText = MSResources.Sql_SelectExternalWaterReportsByStopId;
		                            sqlCommand.Parameters.AddWithValue("@channelRef", channel.DatabaseId);
                                    // The channel type is sent together with the channel id in
                                    // both branches.
                                    sqlCommand.Parameters.AddWithValue("@channelType", DatabaseHelper.GetChannelType(channel));
		                            sqlCommand.Parameters.AddWithValue("@id", reportStopId.Value);
		                            sqlCommand.Parameters.AddWithValue("@maxResults", maxResults.Value);
		                        }
		                        else
		                        {
		                            // Without isKindAvailable the kind argument is ignored and all
		                            // kinds in the period are returned.
		                            if (isKindAvailable)
		                            {
		                                sqlCommand.CommandText = MSResources.Sql_SelectExternalWaterReportsWithKind;
		                                sqlCommand.Parameters.AddWithValue("@kind", kind);
		                            }
		                            else
		                            {
		                                sqlCommand.CommandText = MSResources.Sql_SelectExternalWaterReports;
		                            }

		                            sqlCommand.Parameters.AddWithValue("@channelRef", channel.DatabaseId);
                                    sqlCommand.Parameters.AddWithValue("@channelType", DatabaseHelper.GetChannelType(channel));
		                            sqlCommand.Parameters.AddWithValue("@startTime", period.StartTime);
		                            sqlCommand.Parameters.AddWithValue("@stopTime", period.StopTime);
		                        }

		                        using (DataSet dataSet = new DataSet {Locale = CultureInfo.InvariantCulture})
		                        {
		                            using (SqlDataAdapter dataAdapter = new SqlDataAdapter(sqlCommand))
		                            {
		                                dataAdapter.Fill(dataSet);
		                            }

		                            // The commit precedes mapping, so later cast errors are not
		                            // rolled back or wrapped as DatabaseException.
		                            transaction.Commit();

		                            if (dataSet.Tables.Count > 0)
		                            {
		                                List<IExternalWaterReport> reports = new List<IExternalWaterReport>();
		                                bool isIntegrityValid = true;

		                                foreach (DataRow row in dataSet.Tables[0].Rows)
		                                {
		                                    // Amount must be a float column and state an integer
		                                    // one convertible to StateType. Duration goes through
		                                    // Convert.ToInt64, so any numeric column type works
		                                    // for it.
		                                    ExternalWaterReport report = new ExternalWaterReport
		                                                                 {
		                                                                     DatabaseId = (long) row["id"],
		                                                                     Channel = channel,
		                                                                     StartTime = (DateTime) row["startTime"],
		                                                                     StartTimeOffset = new TimeSpan((long) row["startTimeOffset"]),
		                                                                     StopTime = (DateTime) row["stopTime"],
		                                                                     StopTimeOffset = new TimeSpan((long) row["stopTimeOffset"]),
		                                                                     AnalysisKind = (AnalysisType) Enum.ToObject(typeof (AnalysisType), row["kind"]),
		                                                                     DataIntegrity = (DataIntegrityType) Enum.ToObject(typeof (DataIntegrityType), row["dataIntegrity"]),
		                                                                     Amount = (double) row["amount"],
		                                                                     State = (StateType) Enum.ToObject(typeof (StateType), row["state"]),
		                                                                     TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
		                                                                 };
		                                    // Flags are read after the object initializer, so
		                                    // IsAdditionalHour is set before the checksum is
		                                    // recomputed.
		                                    byte flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
		                                    report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);

		                                    Int32 validityChecksum = (int)row["crc"];
		                                    Int32 actualChecksum = Checksum.CalculateChecksum(report);

		                                    // For example, a row with matching checksums whose
		                                    // stored integrity already carries ChecksumInvalid
		                                    // still sets isIntegrityValid to false.
		                                    if (validityChecksum != actualChecksum || report.DataIntegrity.IsChecksumInvalid())
		                                    {
		                                        report.DataIntegrity |= DataIntegrityType.ChecksumInvalid;

		                                        isIntegrityValid = false;
		                                    }

		                                    reports.Add(report);
		                                }

		                                // The returned flag summarises all rows; each report's own
		                                // DataIntegrity shows which rows failed.
		                                return new DatabaseResultList<IExternalWaterReport>(reports, isIntegrityValid);
		                            }
		                        }
		                    }
		                    catch (SqlException sqlException)
		                    {
		                        // Rollback runs only for SqlExceptions raised inside this inner
		                        // try, not for failures to open the connection or begin the
		                        // transaction.
		                        transaction.Rollback();
		                        throw new DatabaseException(MSResources.Txt_DatabaseError, sqlException);
		                    }
		                }
		            }
		        }
		        catch (SqlException sqlException)
		        {
		            throw new DatabaseException(MSResources.Txt_DatabaseError, sqlException);
		        }
		        catch (InvalidOperationException invalidOperationException)
		        {
		            throw new DatabaseException(MSResources.Txt_DatabaseError, invalidOperationException);
		        }
		    }

		    // This empty result is marked valid, so callers cannot tell "no table" apart from "no
		    // matching rows" by the flag alone.
		    return new DatabaseResultList<IExternalWaterReport>(new List<IExternalWaterReport>(), true);
		}

        /// <summary>
        /// Reads waste-water reports for one channel, using the same query selection as the
        /// external-water method. Each report holds the minimum and maximum values with their
        /// timestamps, and their integrity is checked the same way. An empty, valid list is
        /// returned when there is no result table.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "DataSet is disposed by using-statement")]
        private DatabaseResultList<IWasteWaterReport> SelectWasteWaterReports(IChannel channel, IPeriod period, AnalysisType kind, bool isKindAvailable, long? reportStopId, int? maxResults)
		{
		    using(DatabaseConnection<SqlConnection> connection = _factory.Create(true))
		    {
		        try
		        {
		            SqlConnection sqlConnection = connection.Open();
		            using (SqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
		            {
		                using (SqlCommand sqlCommand = sqlConnection.CreateCommand())
		                {
		                    sqlCommand.Transaction = transaction;
		                    try
		                    {
		                        // A stop id without a row limit, or a limit without a stop id,
		                        // selects the period query.
		                        if (reportStopId.HasValue && maxResults.HasValue)
		                        {
		                            sqlCommand.CommandText = MSResources.Sql_SelectWasteWaterReportsByStopId;
		                            sqlCommand.Parameters.AddWithValue("@channelRef", channel.DatabaseId);
		                            sqlCommand.Parameters.AddWithValue("@channelType", DatabaseHelper.GetChannelType(channel));
		                            sqlCommand.Parameters.AddWithValue("@id", reportStopId.Value);
		                            sqlCommand.Parameters.AddWithValue("@maxResults", maxResults.Value);
		                        }
		                        else
		                        {
		                            if (isKindAvailable)
		                            {
		                                sqlCommand.CommandText = MSResources.Sql_SelectWasteWaterReportsWithKind;
		                                sqlCommand.Parameters.AddWithValue("@kind", kind);
		                            }
		                            else
		                            {
		                                sqlCommand.CommandText = MSResources.Sql_SelectWasteWaterReports;
		                            }
									
		                            // The channel id and channel type are added in both branches,
		                            // so all waste-water queries receive them.
		                            sqlCommand.Parameters.AddWithValue("@channelRef", channel.DatabaseId);
                                    sqlCommand.Parameters.AddWithValue("@channelType", DatabaseHelper.GetChannelType(channel));
		                            sqlCommand.Parameters.AddWithValue("@startTime", period.StartTime);
		                            sqlCommand.Parameters.AddWithValue("@stopTime", period.StopTime);
		                        }

		                        using (DataSet dataSet = new DataSet {Locale = CultureInfo.InvariantCulture})
		                        {
		                            using (SqlDataAdapter dataAdapter = new SqlDataAdapter(sqlCommand))
		                            {
		                                dataAdapter.Fill(dataSet);
		                            }

		                            transaction.Commit();

		                            if (dataSet.Tables.Count > 0)
		                            {
		                                List<IWasteWaterReport> reports = new List<IWasteWaterReport>();
		                                bool isIntegrityValid = true;

		                                foreach (DataRow row in dataSet.Tables[0].Rows)
		                                {
		                                    // The minimum and maximum each carry their own
		                                    // timestamp and a tick offset stored as bigint, mapped
		                                    // like the start and stop offsets. minValue and
		                                    // maxValue must be float columns.
		                                    WasteWaterReport report = new WasteWaterReport
		                                                              {
		                                                                  DatabaseId = (long) row["id"],
		                                                                  Channel = channel,
		                                                                  StartTime = (DateTime) row["startTime"],
		                                                                  StartTimeOffset = new TimeSpan((long) row["startTimeOffset"]),
		                                                                  StopTime = (DateTime) row["stopTime"],
		                                                                  StopTimeOffset = new TimeSpan((long) row["stopTimeOffset"]),
		                                                                  AnalysisKind = (AnalysisType) Enum.ToObject(typeof(AnalysisType), row["kind"]),
		                                                                  DataIntegrity = (DataIntegrityType) Enum.ToObject(typeof(DataIntegrityType), row["dataIntegrity"]),
		                                                                  Min = (double) row["minValue"],
		                                                                  MinTimestamp = (DateTime) row["minTimestamp"],
		                                                                  MinTimestampOffset = new TimeSpan((long)row["minTimestampOffset"]),
		                                                                  Max = (double) row["maxValue"],
		                                                                  MaxTimestamp = (DateTime) row["maxTimestamp"],
		                                                                  MaxTimestampOffset = new TimeSpan((long) row["maxTimestampOffset"]),
		                                                                  State = (StateType) Enum.ToObject(typeof(StateType), row["state"]),
		                                                                  TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
		                                                              };

		                                    byte flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
		                                    report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);

		                                    // The stored checksum is compared with one recomputed
		                                    // from the fully mapped report, including the min and
		                                    // max fields and IsAdditionalHour.
		                                    Int32 validityChecksum = (int)row["crc"];
		                                    Int32 actualChecksum = Checksum.CalculateChecksum(report);

		                                    if (validityChecksum != actualChecksum || report.DataIntegrity.IsChecksumInvalid())
		                                    {
		                                        report.DataIntegrity |= DataIntegrityType.ChecksumInvalid;

		                                        isIntegrityValid = false;
		                                    }

		                                    reports.Add(report);
		                                }

		                                // The flag is false if at least one row failed the check;
		                                // the failing rows remain in the list.
		                                return new DatabaseResultList<IWasteWaterReport>(reports, isIntegrityValid);
		                            }
		                        }
		                    }
		                    catch (SqlException sqlException)
		                    {
		                        // The wrapped exception keeps the original SqlException as its
		                        // inner exception.
		                        transaction.Rollback();
		                        throw new DatabaseException(MSResources.Txt_DatabaseError, sqlException);
		                    }
		                }
		            }
		        }
		        catch (SqlException sqlException)
		        {
		            throw new DatabaseException(MSResources.Txt_DatabaseError, sqlException);
		        }
		        catch (InvalidOperationException invalidOperationException)
		        {
		            throw new DatabaseException(MSResources.Txt_DatabaseError, invalidOperationException);
		        }
		    }

		    // Reached only when the filled DataSet has no tables.
		    return new DatabaseResultList<IWasteWaterReport>(new List<IWasteWaterReport>(), true);
		}

        #endregion Methods
    }
}
