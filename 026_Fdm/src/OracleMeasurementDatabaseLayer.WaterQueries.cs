/*
 * Reads external-water and waste-water measurement reports for one channel from Oracle and turns
 * each result row into a report object whose stored checksum is checked again. Both methods follow
 * the same path: take a connection from _factory, start a read-committed transaction, pick one of
 * three resource SQL statements from the arguments, fill a DataSet, commit, then map the first
 * table row by row. A report whose stored crc differs from the recomputed one, or which already
 * carries the invalid-checksum integrity flag, is flagged and clears the list's validity flag, but
 * is still returned. Oracle and invalid-operation errors are rethrown as DatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;


using Oracle.DataAccess.Client;

using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;

using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;

using Jalvirio.Fdm.Database.OracleAdapter.Properties;


namespace Jalvirio.Fdm.Database.OracleAdapter
{
    /// <summary>
    ///   Implements the interface IMeasurementDatabaseLayer for the database system Oracle.
    /// </summary>
    internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        ///   Select all external water based measurement reports from a <see cref="IWaterChannel" />
        ///   within a given time range.
        /// </summary>
        /// <param name="channel">
        ///   The <see cref="IWaterChannel" />.
        /// </param>
        /// <param name="period">
        ///   The <see cref="IPeriod" />.
        /// </param>
        /// <param name="kind">
        ///   The <see cref="AnalysisType" />.
        /// </param>
        /// <param name="isKindAvailable">
        ///   Set the value true if <paramref name="kind" /> should be used.
        /// </param>
        /// <param name="reportStopId">
        ///   The id of a report. If both this parameter and <paramref name="maxResults" /> are used then
        ///   a report along with all subsequent reports will be selected.
        /// </param>
        /// <param name="maxResults">
        ///   The number of reports to select. If both this parameter and <paramref name="reportStopId" /> are used then
        ///   a report along with all subsequent reports will be selected.
        /// </param>
        /// <returns>
        ///   The retrieved values, or an empty list if none exist.
        /// </returns>
        /// <exception cref="DatabaseException">
        ///   An exception occurred while selecting the database.
        /// </exception>
        private DatabaseResultList<IExternalWaterReport> SelectExternalWaterReports(IChannel channel,
                                                                                    IPeriod period,
                                                                                    AnalysisType kind,
                                                                                    bool isKindAvailable,
                                                                                    long? reportStopId,
                                                                                    int? maxResults)
        {
            // The wrapper from Create(true) is disposed at the end of this using block, so the
            // connection is released on every exit path, including the early return and the
            // rethrows.
            using (DatabaseConnection<OracleConnection> db = _factory.Create(true))
            {
                // The outer try covers opening the connection and starting the transaction, where
                // no transaction exists yet to roll back.
                try
                {
                    OracleConnection con = db.Open();
                    // Read-committed: the select sees only rows that other sessions had committed.
                    using (OracleTransaction tx = con.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand com = con.CreateCommand())
                        {
                            // Binding the command to tx puts the fill under the same transaction
                            // that is committed or rolled back below.
                            com.Transaction = tx;

                            // Only OracleException from building, filling or committing is caught
                            // here; tx is rolled back before the exception is wrapped.
                            try
                            {
                                // Branches in priority order: with both reportStopId and
                                // maxResults set, the stop-id query runs and period and kind are
                                // ignored, so period may then be null; otherwise isKindAvailable
                                // chooses between the period query with and without kind. Example:
                                // reportStopId 500 with maxResults null falls through to a period
                                // query, so period must then be non-null.
                                if (reportStopId.HasValue && maxResults.HasValue)
                                {
                                    com.CommandText = ORResources.Sql_SelectExternalWaterReportsByStopId;
                                    // Parameters are added by name, but ODP.NET binds by position
                                    // unless BindByName is set, so the Add calls must stay in the
                                    // placeholder order of the resource SQL.
                                    com.Parameters.Add(":channelRef", channel.DatabaseId);
                                    // The channel is passed to the query as the pair of its
                                    // database id and the type key from
                                    // DatabaseHelper.GetChannelType.
                                    com.Parameters.Add(":channelType", DatabaseHelper.GetChannelType(channel));
                                    com.Parameters.Add(":id", reportStopId.Value);
                                    com.Parameters.Add(":maxResults", maxResults.Value);
                                }
                                else if (isKindAvailable)
                                {
                                    com.CommandText = ORResources.Sql_SelectExternalWaterReportsWithKind;
                                    com.Parameters.Add(":channelRef", channel.DatabaseId);
                                    com.Parameters.Add(":channelType", DatabaseHelper.GetChannelType(channel));
                                    com.Parameters.Add(":startTime", period.StartTime);
                                    com.Parameters.Add(":stopTime", period.StopTime);
                                    // Kind is bound as its int value; the digital-channel query
                                    // binds it as a byte instead.
                                    com.Parameters.Add(":kind", (int)kind);
                                }
                                else
                                {
                                    com.CommandText = ORResources.Sql_SelectExternalWaterReports;
                                    com.Parameters.Add(":channelRef", channel.DatabaseId);
                                    com.Parameters.Add(":channelType", DatabaseHelper.GetChannelType(channel));
                                    com.Parameters.Add(":startTime", period.StartTime);
                                    com.Parameters.Add(":stopTime", period.StopTime);
                                }

                                using (var dataSet = new DataSet())
                                {
                                    // The invariant locale keeps comparison and formatting inside
                                    // the DataSet independent of the thread's culture.
                                    dataSet.Locale = CultureInfo.InvariantCulture;

                                    using (var adapter = new OracleDataAdapter(com))
                                    {
                                        // Fill runs the query and loads every matching row into
                                        // memory.
                                        adapter.Fill(dataSet);
                                    }

                                    // Committed right after Fill: the rows are already in the
                                    // DataSet, so the mapping below works on memory and needs no
                                    // open transaction.
                                    tx.Commit();

                                    // If there's results in there..
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        var reports = new List<IExternalWaterReport>();
                                        // Starts true and can only turn false; one bad row marks
                                        // the whole result invalid. Example: of three rows, if
                                        // only the second fails its check, all three are returned
                                        // and valid is false.
                                        bool valid = true;
                                        foreach (DataRow resultRow in dataSet.Tables[0].Rows)
                                        {
                                            var report = new ExternalWaterReport();

                                            // Each column read below needs a non-null value;
                                            // DBNull makes both the Convert calls and the DateTime
                                            // casts throw InvalidCastException, which the handlers
                                            // here do not translate.
                                            report.DatabaseId = Convert.ToInt64(resultRow["id"], CultureInfo.InvariantCulture);
                                            // The report refers to the caller's channel object
                                            // instead of rebuilding one from the row.
                                            report.Channel = channel;

                                            report.StartTime = (DateTime)resultRow["startTime"];
                                            // Offsets are stored as tick counts of 100 ns:
                                            // 36,000,000,000 ticks become a TimeSpan of one hour.
                                            report.StartTimeOffset = new TimeSpan(Convert.ToInt64(resultRow["startTimeOffset"], CultureInfo.InvariantCulture));
                                            report.StopTime = (DateTime)resultRow["stopTime"];
                                            report.StopTimeOffset = new TimeSpan(Convert.ToInt64(resultRow["stopTimeOffset"], CultureInfo.InvariantCulture));

                                            // Enum.ToObject does not check the value, so a number
                                            // without a matching AnalysisType member still gives a
                                            // value instead of an error.
                                            report.AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), Convert.ToInt32(resultRow["kind"], CultureInfo.InvariantCulture));
                                            // Integrity, state and flags are byte columns;
                                            // Convert.ToByte throws OverflowException for values
                                            // outside 0 to 255.
                                            report.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), Convert.ToByte(resultRow["dataIntegrity"], CultureInfo.InvariantCulture));

                                            // Amount is stored as a long and turned back into a
                                            // double by DatabaseHelper.LongToDouble, the
                                            // counterpart of the DoubleToLong used when the report
                                            // is stored.
                                            report.Amount = DatabaseHelper.LongToDouble(Convert.ToInt64(resultRow["amount"], CultureInfo.InvariantCulture));
                                            report.State = (StateType)Enum.ToObject(typeof(StateType), Convert.ToByte(resultRow["state"], CultureInfo.InvariantCulture));

                                            // Duration is a tick count as well; 9,000,000,000
                                            // ticks read back as 15 minutes.
                                            report.TimePeriod = new TimeSpan(Convert.ToInt64(resultRow["duration"], CultureInfo.InvariantCulture));

                                            // Additional hour flag..
                                            var flags = Convert.ToByte(resultRow["flags"], CultureInfo.InvariantCulture);
                                            // DatabaseHelper.IsAdditionalHour interprets the flags
                                            // byte; no other flag is read from it here.
                                            report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);

                                            // Calculate and check checksum..
                                            Int32 checksum = Convert.ToInt32(resultRow["crc"], CultureInfo.InvariantCulture);
                                            // Recomputed after every field is filled and before
                                            // any flag is added below, so it sees the report
                                            // exactly as read; the cast picks the same
                                            // IExternalWaterReport overload that
                                            // StoreIfNewExternalWaterReport uses to produce the
                                            // stored crc.
                                            int calcChecksum = Checksum.CalculateChecksum((IExternalWaterReport)report);

                                            // A row is flagged when the crcs differ or when its
                                            // stored integrity already marks the checksum invalid,
                                            // so a flag written earlier survives every later read.
                                            if (checksum != calcChecksum || report.DataIntegrity.IsChecksumInvalid())
                                            {
                                                // The OR keeps the integrity bits read from the row
                                                // and adds ChecksumInvalid.
                                                report.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                                valid = false;
                                            }

                                            // Flagged reports are still added; callers see them
                                            // through each report's integrity and the list-level
                                            // flag.
                                            reports.Add(report);
                                        }

                                        // Returning here still disposes the dataSet, command,
                                        // transaction and connection through their using blocks.
                                        return new DatabaseResultList<IExternalWaterReport>(reports, valid);
                                    }
                                }
                            }
                            catch (OracleException e)
                            {
                                // tx is rolled back before wrapping; the OracleException stays
                                // reachable as the inner exception.
                                tx.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                            }
                        }
                    }
                }
                    #region catch exceptions

                catch (OracleException e)
                {
                    // Reached for Oracle errors from Open or BeginTransaction, before any
                    // transaction exists.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
                catch (InvalidOperationException e)
                {
                    // When Fill yields no table, neither handler runs and the method falls through
                    // to an empty list marked valid.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }

                #endregion
            }
            // No measurements have been found at the given time slot..
            return new DatabaseResultList<IExternalWaterReport>(new List<IExternalWaterReport>(), true);
        }

        /// <summary>
        ///   Select all waste water based measurement reports from a <see cref="IWaterChannel" />
        ///   within a given time range.
        /// </summary>
        /// <param name="channel">
        ///   The <see cref="IWaterChannel" />.
        /// </param>
        /// <param name="period">
        ///   The <see cref="IPeriod" />.
        /// </param>
        /// <param name="kind">
        ///   The <see cref="AnalysisType" />.
        /// </param>
        /// <param name="isKindAvailable">
        ///   Set the value to true if <paramref name="kind" /> should be used.
        /// </param>
        /// <param name="reportStopId">
        ///   The id of a report. If both this parameter and <paramref name="maxResults" /> are used then
        ///   a report along with all subsequent reports will be selected.
        /// </param>
        /// <param name="maxResults">
        ///   The number of reports to select. If both this parameter and <paramref name="reportStopId" /> are used then
        ///   a report along with all subsequent reports will be selected.
        /// </param>
        /// <returns>
        ///   The retrieved values, or an empty list if none exist.
        /// </returns>
        /// <exception cref="DatabaseException">
        ///   An exception occurred while selecting the database.
        /// </exception>
        private DatabaseResultList<IWasteWaterReport> SelectWasteWaterReports(IChannel channel, IPeriod period,
                                                                              AnalysisType kind, bool isKindAvailable,
                                                                              long? reportStopId, int? maxResults)
        {
            // Same connection, transaction and error handling as SelectExternalWaterReports; only
            // the SQL resources, the report type and the mapped columns differ.
            using (DatabaseConnection<OracleConnection> db = _factory.Create(true))
            {
                try
                {
                    OracleConnection con = db.Open();
                    using (OracleTransaction tx = con.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand com = con.CreateCommand())
                        {
                            com.Transaction = tx;

                            try
                            {
                                // Same priority as for external water: stop id together with
                                // maxResults wins and ignores period and kind; otherwise
                                // isKindAvailable picks between the two period queries.
                                if (reportStopId.HasValue && maxResults.HasValue)
                                {
                                    com.CommandText = ORResources.Sql_SelectWasteWaterReportsByStopId;
                                    // Positional binding applies here too, so the Add order must
                                    // match each statement's placeholders.
                                    com.Parameters.Add(":channelRef", channel.DatabaseId);
                                    com.Parameters.Add(":channelType", DatabaseHelper.GetChannelType(channel));
                                    com.Parameters.Add(":id", reportStopId.Value);
                                    com.Parameters.Add(":maxResults", maxResults.Value);
                                }
                                else if (isKindAvailable)
                                {
                                    com.CommandText = ORResources.Sql_SelectWasteWaterReportsWithKind;
                                    com.Parameters.Add(":channelRef", channel.DatabaseId);
                                    com.Parameters.Add(":channelType", DatabaseHelper.GetChannelType(channel));
                                    com.Parameters.Add(":startTime", period.StartTime);
                                    com.Parameters.Add(":stopTime", period.StopTime);
                                    // Kind is bound as an int, as in the external-water read.
                                    com.Parameters.Add(":kind", (int)kind);
                                }
                                else
                                {
                                    com.CommandText = ORResources.Sql_SelectWasteWaterReports;
                                    com.Parameters.Add(":channelRef", channel.DatabaseId);
                                    com.Parameters.Add(":channelType", DatabaseHelper.GetChannelType(channel));
                                    com.Parameters.Add(":startTime", period.StartTime);
                                    com.Parameters.Add(":stopTime", period.StopTime);
                                }

                                using (var dataSet = new DataSet())
                                {
                                    dataSet.Locale = CultureInfo.InvariantCulture;

                                    using (var adapter = new OracleDataAdapter(com))
                                    {
                                        adapter.Fill(dataSet);
                                    }

                                    // Committed before mapping, since the rows are already in
                                    // memory.
                                    tx.Commit();

                                    // If there's results in there..
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        var reports = new List<IWasteWaterReport>();
                                        bool valid = true;
                                        // valid starts true and is cleared by any row that fails
                                        // its check; every row is returned either way.
                                        foreach (DataRow resultRow in dataSet.Tables[0].Rows)
                                        {
                                            var report = new WasteWaterReport();

                                            report.DatabaseId = Convert.ToInt64(resultRow["id"], CultureInfo.InvariantCulture);
                                            report.Channel = channel;

                                            report.StartTime = (DateTime)resultRow["startTime"];
                                            report.StartTimeOffset = new TimeSpan(Convert.ToInt64(resultRow["startTimeOffset"], CultureInfo.InvariantCulture));
                                            report.StopTime = (DateTime)resultRow["stopTime"];
                                            report.StopTimeOffset = new TimeSpan(Convert.ToInt64(resultRow["stopTimeOffset"], CultureInfo.InvariantCulture));

                                            report.AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), Convert.ToInt32(resultRow["kind"], CultureInfo.InvariantCulture));
                                            report.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), Convert.ToByte(resultRow["dataIntegrity"], CultureInfo.InvariantCulture));

                                            // Min and max are stored as longs like the amount, and
                                            // each has its own timestamp and tick-count offset; a
                                            // minimum at 10:15 with offset 36,000,000,000 reads
                                            // back as 10:15 with a one-hour offset.
                                            report.Min = DatabaseHelper.LongToDouble(Convert.ToInt64(resultRow["minValue"], CultureInfo.InvariantCulture));
                                            report.MinTimestamp = (DateTime)resultRow["minTimestamp"];
                                            report.MinTimestampOffset = new TimeSpan(Convert.ToInt64(resultRow["minTimestampOffset"], CultureInfo.InvariantCulture));

                                            report.Max = DatabaseHelper.LongToDouble(Convert.ToInt64(resultRow["maxValue"], CultureInfo.InvariantCulture));
                                            report.MaxTimestamp = (DateTime)resultRow["maxTimestamp"];
                                            report.MaxTimestampOffset = new TimeSpan(Convert.ToInt64(resultRow["maxTimestampOffset"], CultureInfo.InvariantCulture));

                                            report.State = (StateType)Enum.ToObject(typeof(StateType), Convert.ToByte(resultRow["state"], CultureInfo.InvariantCulture));

                                            report.TimePeriod = new TimeSpan(Convert.ToInt64(resultRow["duration"], CultureInfo.InvariantCulture));

                                            // Additional hour flag..
                                            var flags = Convert.ToByte(resultRow["flags"], CultureInfo.InvariantCulture);
                                            report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);

                                            // Calculate and check checksum..
                                            Int32 checksum = Convert.ToInt32(resultRow["crc"], CultureInfo.InvariantCulture);
                                            // The cast picks the IWasteWaterReport overload, the
                                            // same one StoreIfNewWasteWaterReport hashes with
                                            // before inserting, so an unchanged row recomputes to
                                            // its stored crc.
                                            int calcChecksum = Checksum.CalculateChecksum((IWasteWaterReport)report);

                                            // Same rule as for external water: a crc mismatch or
                                            // an already set invalid flag marks the report and
                                            // clears valid.
                                            if (checksum != calcChecksum || report.DataIntegrity.IsChecksumInvalid())
                                            {
                                                report.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                                valid = false;
                                            }

                                            reports.Add(report);
                                        }

                                        return new DatabaseResultList<IWasteWaterReport>(reports, valid);
                                    }
                                }
                            }
                            catch (OracleException e)
                            {
                                // Rolled back before wrapping, as in the external-water read.
                                tx.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                            }
                        }
                    }
                }
                    #region catch exceptions

                catch (OracleException e)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
                catch (InvalidOperationException e)
                {
                    // As above, a fill that yields no table ends in an empty list marked valid.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }

                #endregion
            }
            // No measurements have been found at the given time slot..
            return new DatabaseResultList<IWasteWaterReport>(new List<IWasteWaterReport>(), true);
        }
    }
}
