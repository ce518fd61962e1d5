/*
 * Reads stored reports from PostgreSQL and rebuilds them as report objects, checking each row's
 * stored CRC against a checksum recomputed from the rebuilt object. Each of the three select
 * methods opens a connection from _factory and starts a ReadCommitted transaction. It then picks
 * one of three SQL texts: paging by a report stop id when both reportStopId and maxResults are
 * given, otherwise a time range with or without a kind filter. It fills a DataSet, commits, and
 * maps the rows into a DatabaseResultList whose consistency flag turns false if any row fails the
 * check. GetAnalysisId works inside a caller's open transaction, returning the id of a matching
 * analysis row or inserting a new one.
 */
using System;
using System.Collections.Generic;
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
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Npgsql;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    internal partial class PostgreMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        #region DAL methods

        #region measurement-related

        #region flig

        /// <summary>
        /// Returns the external water reports of one channel together with a flag that is true only
        /// if no returned row failed its CRC check. Npgsql and InvalidOperation errors from
        /// opening, querying or committing are rethrown as DatabaseException.
        /// </summary>
        private DatabaseResultList<IExternalWaterReport> SelectExternalWaterReports(IChannel channel, IPeriod period,
            AnalysisType kind, bool isKindAvailable, long? reportStopId, int? maxResults)
        {
            // The using block disposes the connection wrapper on every exit path, including
            // returns from inside the nested blocks and thrown exceptions.
            using (DatabaseConnection<NpgsqlConnection> openConnection = _factory.Create(true))
            {
                try
                {
                    // Failures while opening or beginning the transaction happen outside the inner
                    // try, so they reach the outer catches, which wrap them without any rollback.
                    NpgsqlConnection connection = openConnection.Open();
                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = connection.CreateCommand())
                        {
                            // Binding the command to the transaction keeps the query inside the
                            // transaction that is committed or rolled back below.
                            command.Transaction = transaction;

                            try
                            {
                                //prepare the command
                                if (reportStopId != null && maxResults != null)
                                {
                                    // Paging mode is used only when both reportStopId and
                                    // maxResults have values; period, kind and isKindAvailable are
                                    // then ignored. With reportStopId = 500 and maxResults = null,
                                    // the time range query below runs instead.
                                    command.CommandText = PGResources.Sql_SelectExternalWaterReportsByStopId;
                                    command.Parameters.AddWithValue("@channelRef", channel.DatabaseId);
                                    command.Parameters.AddWithValue("@channelType",
                                        DatabaseHelper.GetChannelType(channel));
                                    command.Parameters.AddWithValue("@id", reportStopId.Value);
                                    command.Parameters.AddWithValue("@maxResults", maxResults.Value);
                                }
                                else
                                {
                                    // The kind filter applies only in time range mode and only
                                    // when isKindAvailable is true; otherwise the kind argument is
                                    // not sent.
                                    if (isKindAvailable)
                                    {
                                        command.CommandText = PGResources.Sql_SelectExternalWaterReportsWithKind;
                                        command.Parameters.AddWithValue("@kind", (int) kind);
                                    }
                                    else
                                    {
                                        command.CommandText = PGResources.Sql_SelectExternalWaterReports;
                                    }
                                    // The parameters are named, so adding the channel parameters
                                    // after the kind does not affect how the SQL text binds them.
                                    command.Parameters.AddWithValue("@channelRef", channel.DatabaseId);
                                    command.Parameters.AddWithValue("@channelType",
                                        DatabaseHelper.GetChannelType(channel));
                                    command.Parameters.AddWithValue("@startTime", period.StartTime);
                                    command.Parameters.AddWithValue("@stopTime", period.StopTime);
                                }
                                // The invariant locale keeps any culture-sensitive comparisons
                                // inside the DataSet independent of the thread's current culture.
                                using (DataSet dataSet = new DataSet(){Locale = CultureInfo.InvariantCulture})
                                {
                                    using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
                                    {
                                        // Fill runs the query on the already open connection and
                                        // loads the first result set into Tables[0]. The mapping
                                        // below reads only that table.
                                        adapter.Fill(dataSet);
                                    }
                                    // The commit happens as soon as the rows are in memory. The
                                    // mapping that follows needs no database access.
                                    transaction.Commit();
                                    // If a table comes back with zero rows, this returns an empty
                                    // list flagged consistent. If no table comes back at all,
                                    // control falls through to the empty result at the end of the
                                    // method.
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        List<IExternalWaterReport> list = new List<IExternalWaterReport>();
                                        bool isConsistent = true;
                                        foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                                        {
                                            // Offsets and duration are stored as tick counts, so
                                            // new TimeSpan(36000000000) gives one hour.
                                            // Enum.ToObject does not reject values the enum does
                                            // not define. Convert.ToByte throws OverflowException
                                            // for a stored value above 255.
                                            ExternalWaterReport report = new ExternalWaterReport
                                            {
                                                DatabaseId = (long) dataRow["id"],
                                                Channel = channel,
                                                StartTime = (DateTime) dataRow["startTime"],
                                                StartTimeOffset = new TimeSpan((long) dataRow["startTimeOffset"]),
                                                StopTime = (DateTime) dataRow["stopTime"],
                                                StopTimeOffset = new TimeSpan((long) dataRow["stopTimeOffset"]),
                                                AnalysisKind = (AnalysisType) Enum.ToObject(typeof (AnalysisType), (int) dataRow["kind"]),
                                                DataIntegrity = (DataIntegrityType) Enum.ToObject(typeof (DataIntegrityType), Convert.ToByte(dataRow["dataIntegrity"], CultureInfo.InvariantCulture)),
                                                Amount =
                                                    DatabaseHelper.
                                                        LongToDouble((long) dataRow["amount"]),
                                                State = (StateType) Enum.ToObject(typeof (StateType), Convert.ToByte(dataRow["state"], CultureInfo.InvariantCulture)),
                                                TimePeriod = new TimeSpan(Convert.ToInt64(dataRow["duration"], CultureInfo.InvariantCulture)),
                                            };
                                            // The additional-hour flag is decoded from the flags
                                            // byte. Like every other field, it is set before the
                                            // checksum is recomputed from the report object.
                                            byte flags = Convert.ToByte(dataRow["flags"], CultureInfo.InvariantCulture);
                                            report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);
                                            // The direct cast requires the crc column to arrive as
                                            // a 32-bit integer; any other type throws
                                            // InvalidCastException.
                                            int originalCrc = (int) dataRow["crc"]; //read crc
                                            int recalculatedCrc = Checksum.CalculateChecksum(report); //recalculate crc
                                            var di = report.DataIntegrity;
                                            // A row counts as failed when the stored and
                                            // recomputed CRCs differ, or when its stored integrity
                                            // already carries the ChecksumInvalid bit. Failed rows
                                            // are still returned. With one failing row out of ten,
                                            // all ten come back, only that row is marked, and the
                                            // whole list is flagged inconsistent.
                                            if (originalCrc != recalculatedCrc || di.IsChecksumInvalid())
                                            {
                                                // OR-ing adds the ChecksumInvalid bit and keeps the
                                                // other integrity bits. This happens after the
                                                // comparison, so the added bit cannot affect it.
                                                report.DataIntegrity = report.DataIntegrity |
                                                                       DataIntegrityType.ChecksumInvalid; //set CRC FAILURE
                                                isConsistent = false;
                                            }
                                            list.Add(report);
                                        } 
                                        return new DatabaseResultList<IExternalWaterReport>(list, isConsistent);
                                    }
                                }
                            }
                            catch (NpgsqlException exception)
                            {
                                // Only Npgsql errors raised while preparing, filling or committing
                                // reach this rollback. If Rollback itself throws an Npgsql or
                                // InvalidOperation exception, the outer catches wrap it.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
                catch (NpgsqlException exception)
                {
                    // Handles Npgsql errors raised outside the inner try, such as opening the
                    // connection, beginning the transaction or creating the command.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    // Handles InvalidOperationException from the same outer steps, for example
                    // when the connection is not in a state that allows the call.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                }
            }
            // This is reached only when Fill produced no table.
            return new DatabaseResultList<IExternalWaterReport>(new List<IExternalWaterReport>(), true);
        }

        #endregion

        #region fza

        /// <summary>
        /// Returns the waste water reports of one channel. The connection, transaction, command
        /// selection, commit and CRC handling are the same as for external water reports. Each row
        /// carries a minimum and a maximum value with their own timestamps instead of a single
        /// amount.
        /// </summary>
        private DatabaseResultList<IWasteWaterReport> SelectWasteWaterReports(IChannel channel, IPeriod period,
    AnalysisType kind, bool isKindAvailable, long? reportStopId, int? maxResults)
        {
            using (DatabaseConnection<NpgsqlConnection> openConnection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = openConnection.Open();
                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                //prepare the command
                                if (reportStopId != null && maxResults != null)
                                {
                                    // Paging by stop id needs both reportStopId and maxResults. If
                                    // either is null, the time range query is used with the period
                                    // bounds.
                                    command.CommandText = PGResources.Sql_SelectWasteWaterReportsByStopId;
                                    command.Parameters.AddWithValue("@channelRef", channel.DatabaseId);
                                    command.Parameters.AddWithValue("@channelType",
                                        DatabaseHelper.GetChannelType(channel));
                                    command.Parameters.AddWithValue("@id", reportStopId.Value);
                                    command.Parameters.AddWithValue("@maxResults", maxResults.Value);
                                }
                                else
                                {
                                    // The kind parameter is sent only when isKindAvailable is
                                    // true. Otherwise the kind argument is ignored.
                                    if (isKindAvailable)
                                    {
                                        command.CommandText = PGResources.Sql_SelectWasteWaterReportsWithKind;
                                        command.Parameters.AddWithValue("@kind", (int) kind);
                                    }
                                    else
                                    {
                                        command.CommandText = PGResources.Sql_SelectWasteWaterReports;
                                    }
                                    command.Parameters.AddWithValue("@channelRef", channel.DatabaseId);
                                    command.Parameters.AddWithValue("@channelType",
                                        DatabaseHelper.GetChannelType(channel));
                                    command.Parameters.AddWithValue("@startTime", period.StartTime);
                                    command.Parameters.AddWithValue("@stopTime", period.StopTime);
                                }
                                // The invariant locale keeps DataSet behaviour independent of the
                                // thread culture.
                                using (DataSet dataSet = new DataSet(){Locale = CultureInfo.InvariantCulture})
                                {
                                    using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
                                    {
                                        adapter.Fill(dataSet);
                                    }
                                    // The commit follows the fill directly. Mapping works only on
                                    // the in-memory rows.
                                    transaction.Commit();
                                    // An empty table yields an empty list flagged consistent.
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        List<IWasteWaterReport> list = new List<IWasteWaterReport>();
                                        bool isConsistent = true;
                                        foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                                        {
                                            // The minimum and maximum each bring a timestamp and a
                                            // tick-count offset; for example, an offset of
                                            // 18000000000 ticks is 30 minutes. They are all set
                                            // before the CRC is recomputed from this object.
                                            WasteWaterReport report = new WasteWaterReport
                                            {
                                                DatabaseId = (long) dataRow["id"],
                                                Channel = channel,
                                                StartTime = (DateTime) dataRow["startTime"],
                                                StartTimeOffset = new TimeSpan((long) dataRow["startTimeOffset"]),
                                                StopTime = (DateTime) dataRow["stopTime"],
                                                StopTimeOffset = new TimeSpan((long) dataRow["stopTimeOffset"]),
                                                AnalysisKind = (AnalysisType) Enum.ToObject(typeof (AnalysisType), (int) dataRow["kind"]),
                                                DataIntegrity = (DataIntegrityType) Enum.ToObject(typeof (DataIntegrityType), Convert.ToByte(dataRow["dataIntegrity"], CultureInfo.InvariantCulture)),
                                                Min =
                                                    DatabaseHelper.
                                                        LongToDouble((long) dataRow["minValue"]),
                                                MinTimestamp = (DateTime) dataRow["minTimestamp"],
                                                MinTimestampOffset =
                                                    new TimeSpan((long) dataRow["minTimestampOffset"]),
                                                Max =
                                                    DatabaseHelper.
                                                        LongToDouble((long) dataRow["maxValue"]),
                                                MaxTimestamp =
                                                    (DateTime) dataRow["maxTimestamp"],
                                                MaxTimestampOffset =
                                                    new TimeSpan((long) dataRow["maxTimestampOffset"]),
                                                State =
                                                    (StateType)
                                                        Enum.ToObject(typeof (StateType), Convert.ToByte(dataRow["state"], CultureInfo.InvariantCulture)),
                                                TimePeriod = new TimeSpan(Convert.ToInt64(dataRow["duration"], CultureInfo.InvariantCulture)),
                                            };
                                            // The flags byte is decoded before the checksum so the
                                            // report is complete when it is recomputed.
                                            byte flags = Convert.ToByte(dataRow["flags"], CultureInfo.InvariantCulture);
                                            report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);
                                            int originalCrc = (int) dataRow["crc"]; //read crc
                                            int recalculatedCrc = Checksum.CalculateChecksum(report); //recalculate crc
                                            var di = report.DataIntegrity;
                                            // A CRC mismatch or an already-set ChecksumInvalid bit
                                            // marks the row and clears the list's consistency
                                            // flag. The row is still added.
                                            if (originalCrc != recalculatedCrc || di.IsChecksumInvalid())
                                            {
                                                report.DataIntegrity = report.DataIntegrity |
                                                                       DataIntegrityType.ChecksumInvalid; //set CRC FAILURE
                                                isConsistent = false;
                                            }
                                            list.Add(report);
                                        }
                                        return new DatabaseResultList<IWasteWaterReport>(list, isConsistent);
                                    }
                                }
                            }
                            catch (NpgsqlException exception)
                            {
                                // The rollback covers only Npgsql errors from the inner steps. The
                                // error is then rethrown wrapped as DatabaseException.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
                catch (NpgsqlException exception)
                {
                    // Wraps Npgsql errors from opening the connection, beginning the transaction
                    // or creating the command.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                }
            }
            // This is reached only when no table was returned.
            return new DatabaseResultList<IWasteWaterReport>(new List<IWasteWaterReport>(), true);
        }
        
        #endregion fza

        /// <summary>
        /// Returns the alarm reports of one configuration rather than one channel, so no channel
        /// type parameter is sent. Each row's limit is resolved against configuration.Limits. The
        /// transaction and error handling are the same as in the other select methods.
        /// </summary>
        private DatabaseResultList<IAlarmReport> SelectAlarmReports(IConfiguration configuration, IPeriod period,
                    AnalysisType kind, bool isKindAvailable, long? reportStopId, int? maxResults)
        {
            using (DatabaseConnection<NpgsqlConnection> openConnection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = openConnection.Open();
                    using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                //prepare the command
                                if (reportStopId != null && maxResults != null)
                                {
                                    // Paging by stop id filters only by configuration and starts
                                    // from the given report id.
                                    command.CommandText = PGResources.Sql_SelectAlarmReportsByStopId;
                                    command.Parameters.AddWithValue("@configurationRef", configuration.DatabaseId);
                                    command.Parameters.AddWithValue("@id", reportStopId.Value);
                                    command.Parameters.AddWithValue("@maxResults", maxResults.Value);
                                }
                                else
                                {
                                    // In time range mode the kind filter is added only when
                                    // isKindAvailable is true.
                                    if (isKindAvailable)
                                    {
                                        command.CommandText = PGResources.Sql_SelectAlarmReportsWithKind;
                                        command.Parameters.AddWithValue("@kind", (int) kind);
                                    }
                                    else
                                    {
                                        command.CommandText = PGResources.Sql_SelectAlarmReports;
                                    }
                                    command.Parameters.AddWithValue("@configurationRef", configuration.DatabaseId);
                                    command.Parameters.AddWithValue("@startTime", period.StartTime);
                                    command.Parameters.AddWithValue("@stopTime", period.StopTime);
                                }
                                // The invariant locale keeps DataSet behaviour independent of the
                                // thread culture.
                                using (DataSet dataSet = new DataSet() { Locale = CultureInfo.InvariantCulture })
                                {
                                    using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
                                    {
                                        adapter.Fill(dataSet);
                                    }
                                    // The commit precedes mapping. Limit lookup and CRC checks use
                                    // only in-memory data.
                                    transaction.Commit();
                                    // Unlike the other selects, this also requires at least one
                                    // row. A zero-row table returns the empty result at the end
                                    // without building the limit dictionary.
                                    if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                                    {
                                        List<IAlarmReport> list = new List<IAlarmReport>();
                                        // The dictionary is sized to the limit count and keyed by
                                        // DatabaseId. Two limits with the same DatabaseId make Add
                                        // throw ArgumentException, which none of the catch clauses
                                        // here handle.
                                        var dictionary = new Dictionary<long, ILimit>(configuration.Limits.Count);
                                        foreach (var limit in configuration.Limits)
                                        {
                                            dictionary.Add(limit.DatabaseId, limit);
                                        }
                                        bool isConsistent = true;
                                        foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                                        {
                                            // FailureCount and FailureDuration go through
                                            // Convert.ToUInt32, which throws OverflowException for
                                            // negative stored values.
                                            AlarmReport report = new AlarmReport
                                            {
                                                DatabaseId = (long)dataRow["id"],
                                                StartTime = (DateTime)dataRow["startTime"],
                                                StartTimeOffset = new TimeSpan((long)dataRow["startTimeOffset"]),
                                                StopTime = (DateTime)dataRow["stopTime"],
                                                StopTimeOffset = new TimeSpan((long)dataRow["stopTimeOffset"]),
                                                AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), (int)dataRow["kind"]),
                                                DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), Convert.ToByte(dataRow["dataIntegrity"], CultureInfo.InvariantCulture)),
                                                FailureCount = Convert.ToUInt32(dataRow["limitFailureCount"], CultureInfo.InvariantCulture),
                                                FailureDuration = Convert.ToUInt32(dataRow["limitFailureDuration"], CultureInfo.InvariantCulture),
                                                TimePeriod = new TimeSpan(Convert.ToInt64(dataRow["duration"], CultureInfo.InvariantCulture)),
                                            };
                                            byte flags = Convert.ToByte(dataRow["flags"], CultureInfo.InvariantCulture);
                                            report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);
                                            // When limitSettingsRef matches none of the
                                            // configuration's limits, Limit stays unset and the
                                            // report is still returned. Its checksum is then
                                            // recomputed without a limit.
                                            long limitId = (long) dataRow["limitSettingsRef"];
                                            if (dictionary.ContainsKey(limitId))
                                            {
                                                report.Limit = dictionary[limitId];
                                            }
                                            // The checksum is recomputed only after the limit is
                                            // assigned, so it reflects the fully rebuilt report.
                                            int originalCrc = (int)dataRow["crc"]; //read crc
                                            int recalculatedCrc = Checksum.CalculateChecksum(report); //recalculate crc
                                            if (originalCrc != recalculatedCrc || report.DataIntegrity.IsChecksumInvalid())
                                            {
                                                // Marks the failing row and clears the list-wide
                                                // consistency flag. The row itself is kept.
                                                report.DataIntegrity = report.DataIntegrity | DataIntegrityType.ChecksumInvalid; //set CRC FAILURE
                                                isConsistent = false;
                                            }
                                            list.Add(report);
                                        }
                                        return new DatabaseResultList<IAlarmReport>(list, isConsistent);
                                    }
                                }
                            }
                            catch (NpgsqlException exception)
                            {
                                // Rolls back on Npgsql errors from the inner steps before wrapping
                                // them.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
                catch (NpgsqlException exception)
                {
                    // Wraps Npgsql errors from opening the connection or starting the transaction.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
                }
            }
            // This returns an empty list with zero capacity, flagged consistent, when there is no
            // table or the table has no rows.
            return new DatabaseResultList<IAlarmReport>(new List<IAlarmReport>(0), true);
        }
        

        #endregion

        #region helper methods

        #region ogp

        /// <summary>
        /// Finds or creates the analysis row for a configuration, period, kind, flags and duration.
        /// It runs on the caller's connection and transaction and neither commits nor catches, so
        /// the caller owns both. The offsets are not part of the lookup; they are stored only when
        /// a new row is inserted.
        /// </summary>
        private static long GetAnalysisId(NpgsqlConnection connection, NpgsqlTransaction transaction,
            long configurationId, DateTime startTime, TimeSpan startTimeOffset, DateTime stopTime,
            TimeSpan stopTimeOffset, AnalysisType kind, TimeSpan duration, bool isAdditionalHour)
        {
            using (NpgsqlCommand command = connection.CreateCommand())
            {
                // The command joins the caller's transaction, so the lookup and any insert below
                // succeed or fail with the caller's other work.
                command.Transaction = transaction;
                command.CommandText = PGResources.Sql_SelectAnalysisId;
                command.Parameters.AddWithValue("@configurationRef", configurationId);
                command.Parameters.AddWithValue("@startTime", startTime);
                command.Parameters.AddWithValue("@stopTime", stopTime);
                // Here the kind is sent as a byte, while the select methods send it as an int.
                command.Parameters.AddWithValue("@kind", (byte) kind);
                // The additional-hour flag is encoded into the same flags byte that the select
                // methods decode.
                command.Parameters.AddWithValue("@flags", DatabaseHelper.ReportFlagsToByte(isAdditionalHour));
                // The duration is sent as ticks; one hour is 36000000000.
                command.Parameters.AddWithValue("@duration", duration.Ticks);
                using (DataSet dataSet = new DataSet(){Locale = CultureInfo.InvariantCulture})
                {
                    using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
                    {
                        adapter.Fill(dataSet);
                    }
                    // If several rows match, the id of the first returned row is used.
                    if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                    {
                        DataRow dataRow = dataSet.Tables[0].Rows[0];
                        return (long)dataRow["id"];
                    }
                }

                //insert analysis
                command.CommandText = PGResources.Sql_InsertAnalysis;
                // The insert reuses the same command, so the six lookup parameters are still
                // attached. Only the two offsets, as ticks, are added.
                command.Parameters.AddWithValue("@startTimeOffset", startTimeOffset.Ticks);
                command.Parameters.AddWithValue("@stopTimeOffset", stopTimeOffset.Ticks);
                // ExecuteScalar returns the first column of the first row produced by the insert
                // text. If there is no row, it returns null and Convert.ToInt64 turns that into 0.
                object result = command.ExecuteScalar();
                return Convert.ToInt64(result, CultureInfo.InvariantCulture);
            }
        }

        #endregion ogp

        #endregion

        #endregion
    }
}
