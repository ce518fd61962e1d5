/*
 * Reads alarm reports and looks up analysis row ids in the SQL Server measurement database, using
 * SQL text kept in resources. SelectAlarmReports picks one of three queries and fills a DataSet
 * inside a read-committed transaction. It then rebuilds each row into an AlarmReport, attaches the
 * configuration's matching limit and recomputes the checksum to flag rows whose stored value
 * disagrees. GetAnalysisId finds or inserts an analysis row on a command the caller owns, while
 * ReadAnalysisRef only looks one up on its own connection and returns -1 when none matches.
 * Database errors leave as DatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    /// <summary>
    /// Database service for SQL Server.
    /// </summary>
    internal partial class SqlServerMeasurementDatabaseLayer : Jalvirio.Fdm.Common.Interfaces.DatabaseService.IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Gets all alarm reports in a SQL database based on a period in time and a reportStop identifier.
        /// </summary>
        /// <param name="configuration">The configuration representing the alarm reports stored in the database. This can be either IConfiguration or ILiveConfiguration.</param>
        /// <param name="period">The period in time to get alarm reports for.</param>
        /// <param name="kind">The kind of measurement that must available.</param>
        /// <param name="isKindAvailable">Specify whether kind should be taken in account.</param>
        /// <param name="reportStopId">The id of the reportStop to use to calculate the period.</param>
        /// <param name="maxResults">The maximum number of results to fetch before the reportStop.</param>
        /// <returns>List of alarm results (can be empty).</returns>
        private DatabaseResultList<IAlarmReport> SelectAlarmReports(IConfiguration configuration, IPeriod period, AnalysisType kind, bool isKindAvailable, long? reportStopId, int? maxResults)
        {
            // The using block disposes the connection wrapper on every exit, including the return
            // from inside the row loop.
            using (DatabaseConnection<SqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    SqlConnection sqlConnection = connection.Open();
                    // Read committed keeps other transactions' uncommitted rows out of the result.
                    // The command is enlisted below so that it runs inside this transaction.
                    using (SqlTransaction sqlTransaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (SqlCommand command = sqlConnection.CreateCommand())
                    {
                        command.Transaction = sqlTransaction;
                        try
                        {
                            // The stop-id query is chosen only when both reportStopId and
                            // maxResults are given, and it then ignores period, kind and
                            // isKindAvailable. If only one of them has a value, the period query
                            // is used; for example, reportStopId 12 with maxResults null reads by
                            // start and stop time.
                            if (reportStopId.HasValue && maxResults.HasValue)
                            {
                                command.CommandText = MSResources.Sql_SelectAlarmReportsByStopId;
                                command.Parameters.AddWithValue("@configurationRef ", configuration.DatabaseId);
                                command.Parameters.AddWithValue("@id", reportStopId.Value);
                                command.Parameters.AddWithValue("@maxResults", maxResults.Value);
                            }
                            else
                            {
                                // kind is bound only for the kind-filtered query; with
                                // isKindAvailable false it is ignored.
                                if (isKindAvailable)
                                {
                                    command.CommandText = MSResources.Sql_SelectAlarmReportsWithKind;
                                    command.Parameters.AddWithValue("@kind", kind);
                                }
                                else
                                {
                                    command.CommandText = MSResources.Sql_SelectAlarmReports;
                                }
                                command.Parameters.AddWithValue("@configurationRef ", configuration.DatabaseId);
                                command.Parameters.AddWithValue("@startTime", period.StartTime);
                                command.Parameters.AddWithValue("@stopTime", period.StopTime);
                            }
                           
                            using (DataSet dataSet = new DataSet())
                            {
                                dataSet.Locale = CultureInfo.InvariantCulture;
                                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                                {
                                    adapter.Fill(dataSet);
                                }
                                // The transaction is committed as soon as the rows are in memory,
                                // so the conversion below runs without holding it open.
                                sqlTransaction.Commit();
                                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                                {//Check this first, else performance hit.
                                    List<IAlarmReport> reports = new List<IAlarmReport>();
                                    // Limits are indexed by DatabaseId so each row finds its limit
                                    // in one lookup. Two limits with the same DatabaseId make Add
                                    // throw ArgumentException, which none of the catch blocks here
                                    // handle.
                                    IDictionary<long, ILimit> limits = new Dictionary<long, ILimit>(configuration.Limits.Count);
                                    foreach (ILimit limit in configuration.Limits)
                                    {//This is faster and less error prone.
                                        limits.Add(limit.DatabaseId, limit);
                                    }

                                    // Stays true only while every row passes the checksum test. A
                                    // single failing row makes the whole list report invalid
                                    // integrity, while all rows are still returned.
                                    bool isDataIntegrityValid = true;
                                    foreach (DataRow row in dataSet.Tables[0].Rows)
                                    {
                                        AlarmReport report = new AlarmReport();
                                        report.DatabaseId = (long)row["id"];
                                        report.StartTime = (DateTime)row["startTime"];
                                        // Offsets are stored as tick counts and rebuilt as
                                        // TimeSpans; for example, 36000000000 ticks is one hour.
                                        report.StartTimeOffset = new TimeSpan((long)row["startTimeOffset"]);
                                        report.StopTime = (DateTime)row["stopTime"];
                                        report.StopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]);
                                        // kind and dataIntegrity are unboxed as int and byte and
                                        // then converted to their enums with Enum.ToObject, which
                                        // also accepts values the enum does not define.
                                        report.AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), (int)row["kind"]);
                                        report.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (byte)row["dataIntegrity"]);
                                        // The failure count and duration columns must hold a long
                                        // to unbox; the value is then narrowed to uint.
                                        report.FailureCount = (uint)(long)row["limitFailureCount"];
                                        report.FailureDuration = (uint)(long)row["limitFailureDuration"];
                                        // Convert.ToInt64 accepts whatever numeric type the
                                        // duration column has. The direct unboxing used for the
                                        // other columns needs the exact type.
                                        report.TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture));
                                        // The flags column is converted the same tolerant way, and
                                        // the additional-hour marker is taken from it through
                                        // DatabaseHelper.
                                        byte flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                        report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);
                                        long limitDatabaseId = (long)row["limitSettingsRef"];
                                        // If a row's limit is not among the configuration's
                                        // limits, the report's Limit is left unset rather than
                                        // failing.
                                        if (limits.ContainsKey(limitDatabaseId))
                                        {
                                            report.Limit = limits[limitDatabaseId];
                                        }
                                        // The stored crc is compared with one computed from the
                                        // finished report object, so this step must stay after
                                        // every field, including Limit, has been set.
                                        int checkSumOld = (int)row["crc"];
                                        int checkSumNew = Checksum.CalculateChecksum(report);
                                        // A row is marked ChecksumInvalid when the checksums
                                        // differ or when its stored integrity already carries that
                                        // mark. The flag is OR-ed in, so other integrity bits are
                                        // kept.
                                        if (checkSumOld != checkSumNew || report.DataIntegrity.IsChecksumInvalid())
                                        {
                                            report.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                            isDataIntegrityValid = false;
                                        }
                                        reports.Add(report);
                                    }
                                    return new DatabaseResultList<IAlarmReport>(reports, isDataIntegrityValid);
                                }
                            }
                        }
                        catch (SqlException e)
                        {
                            // A SqlException during the query rolls back the transaction before it
                            // is wrapped. SqlException is sealed, so the DatabaseException thrown
                            // here passes the outer SqlException handler unchanged.
                            sqlTransaction.Rollback();
                            throw new DatabaseException(MSResources.Txt_DatabaseError, e);
                        }
                    }
                }
                catch (SqlException e) //Error handling
                {
                    // The outer handlers cover failures while opening the connection or beginning
                    // the transaction, which happen before the inner handler exists.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, e);
                }
                catch (InvalidOperationException e) //Error handling
                {
                    // InvalidOperationException, for example from a connection or transaction in
                    // the wrong state, is wrapped the same way.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, e);
                }
            }
            //Nothing found, return empty list.
            return new DatabaseResultList<IAlarmReport>(new List<IAlarmReport>(0), true);
        }

        /// <summary>
        /// Gets the id of an analysis.
        /// </summary>
        /// <remarks>"Analysis" is the database name, but this could be regarded as a "report" or "breakdown"...</remarks>
        /// <param name="configurationId">The id of the configuration to get.</param>
        /// <param name="startTime">The start time to get.</param>
        /// <param name="startTimeOffset">The start time offset to get.</param>
        /// <param name="stopTime">The stop time to get.</param>
        /// <param name="stopTimeOffset">The stop time offset to get.</param>
        /// <param name="kind">The kind to get.</param>
        /// <param name="duration">The duration to get.</param>
        /// <param name="isAdditionalHour">True if it is an additional hour, false if not.</param>
        /// <param name="command">The SqlCommand to retrieve with.</param>
        /// <returns>The id of the analysis.</returns>
        private static long GetAnalysisId(long configurationId, DateTime startTime, TimeSpan startTimeOffset, DateTime stopTime, TimeSpan stopTimeOffset, AnalysisType kind, TimeSpan duration, bool isAdditionalHour, SqlCommand command)
        {
            // The caller owns the command and must already have given it an open connection, plus
            // the transaction if one is active. The parameter list is cleared first because the
            // same command may still carry parameters from earlier statements.
            command.CommandText = MSResources.Sql_SelectAnalysisId;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@configurationRef", configurationId);
            command.Parameters.AddWithValue("@startTime", startTime);
            command.Parameters.AddWithValue("@stopTime", stopTime);
            // kind is narrowed to byte, and duration is bound as ticks, matching how these columns
            // are read back. The offsets are not bound for the lookup, only for the insert below.
            command.Parameters.AddWithValue("@kind", (byte)kind);
            command.Parameters.AddWithValue("@flags", DatabaseHelper.ReportFlagsToByte(isAdditionalHour));
            command.Parameters.AddWithValue("@duration", duration.Ticks);

            using (DataSet dataSet = new DataSet())
            {
                dataSet.Locale = CultureInfo.InvariantCulture;
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    adapter.Fill(dataSet);
                }
                // When several rows match, only the first one's id is used.
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {//Already in database.
                    DataRow analysisRow = dataSet.Tables[0].Rows[0];
                    return (long)analysisRow["id"];
                }

                // The insert reuses the lookup parameters still on the command and adds only the
                // two offsets, so it writes the same key values that were just searched for.
                command.CommandText = MSResources.Sql_InsertAnalysis;
                command.Parameters.AddWithValue("@startTimeOffset", startTimeOffset.Ticks);
                command.Parameters.AddWithValue("@stopTimeOffset", stopTimeOffset.Ticks);
                // The scalar is unboxed as decimal and then converted to long; a scalar of any
                // other type would throw InvalidCastException here.
                decimal result = (decimal)command.ExecuteScalar();
                return (long)result;
            }
        }

        /// <summary>
        /// Reads the analysis reference.
        /// </summary>
        /// <param name="configDatabaseId">The configuration reference to read.</param>
        /// <param name="report">The analysisReport to gather data from.</param>
        /// <returns>Returns the reference found.</returns>
        private long ReadAnalysisRef(long configDatabaseId, IReportBase report)
        {
            // Unlike GetAnalysisId, this opens its own connection and never inserts. It binds the
            // same six lookup values, taken from the report.
            using (DatabaseConnection<SqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    SqlConnection sqlConnection = connection.Open();
                    using (SqlCommand command = sqlConnection.CreateCommand())
                    {
                        command.CommandText = MSResources.Sql_SelectAnalysisId;
                        command.Parameters.Clear();
                        command.Parameters.AddWithValue("@configurationRef", configDatabaseId);
                        command.Parameters.AddWithValue("@startTime", report.StartTime);
                        command.Parameters.AddWithValue("@stopTime", report.StopTime);
                        command.Parameters.AddWithValue("@kind", (byte)report.AnalysisKind);
                        command.Parameters.AddWithValue("@flags", DatabaseHelper.ReportFlagsToByte(report.IsAdditionalHour));
                        command.Parameters.AddWithValue("@duration", report.TimePeriod.Ticks);

                        using (DataSet dataSet = new DataSet())
                        {
                            dataSet.Locale = CultureInfo.InvariantCulture;
                            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                            {
                                adapter.Fill(dataSet);
                            }
                            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                            {
                                DataRow row = dataSet.Tables[0].Rows[0];
                                // Only the first matching row's id is returned.
                                long analysisId = (long) row["id"];
                                return analysisId;
                            }
                        }
                    }
                }
                catch (SqlException e)
                {
                    // Only SqlException is wrapped here; a cast failure on the id column passes
                    // through as it is.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, e);
                }
            }
            // Reaching this point means the query returned no rows, so -1 signals that no analysis
            // matches; callers must test for it before using the value as a reference.
            return -1;
        }
    }
}
