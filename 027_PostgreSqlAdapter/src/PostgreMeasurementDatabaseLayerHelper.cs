/*
 * Writes batches of device events and analog and digital channel reports for one configuration
 * into PostgreSQL, each batch in its own read-committed transaction on a connection from the
 * supplied factory. Each entry point returns null for an empty list and runs lock statements from
 * the resources. It then passes one NpgsqlCommand, already bound to the transaction, to a private
 * worker that inserts rows and writes the new database ids back onto the input objects. Because
 * every statement reuses that command, each step clears its parameters and resets CommandText or
 * CommandType before executing. Results are DatabaseIdInfo ranges built from the smallest and
 * largest id produced, with the lower bound reduced by one. Npgsql errors inside the transaction
 * cause a rollback, and Npgsql or InvalidOperationException failures surface as DatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using Npgsql;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    /// <summary>
    /// Helper class collecting static 'reusable' methods
    /// </summary>
    internal static class PostgreMeasurementDatabaseLayerHelper
    {
        /// <summary>
        /// Seeds the min/max scans from opposite ends: from starts at this period's StopTime and to
        /// at its StartTime. The first item whose time lies inside the period therefore replaces
        /// both.
        /// </summary>
        private static readonly IPeriod LargestPeriod = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Period.AllDataAvailable;

        /// <summary>
        /// Stores device events for configurationId and returns the id range of the events this
        /// call inserted, or null for an empty list. It scans the list for the earliest and latest
        /// TimeStamp, and a stored-event count over that window chooses between inserting every
        /// event directly and looking each one up first. Example: events at 08:00, 09:30 and 08:45
        /// give from = 08:00 and to = 09:30.
        /// </summary>
        internal static DatabaseIdInfo StoreIfNewDeviceEvents(DatabaseConnectionFactory<NpgsqlConnection> factory, long configurationId, IList<IDeviceEvent> deviceEvents)
        {
            DatabaseIdInfo result = null;

            // Returning here avoids opening a connection and transaction for nothing. It also
            // keeps the workers from returning their untouched seed values for an empty sequence.
            if (deviceEvents.Count == 0)
            {
                return null;
            }

            DateTime from = LargestPeriod.StopTime;
            DateTime to = LargestPeriod.StartTime;
            foreach (IDeviceEvent measurementData in deviceEvents)
            {
                if (measurementData.TimeStamp < from)
                {
                    from = measurementData.TimeStamp;
                }

                if (measurementData.TimeStamp > to)
                {
                    to = measurementData.TimeStamp;
                }
            }

            // The connection is disposed when this block ends, whether the transaction committed,
            // rolled back or was left by an exception.
            using (DatabaseConnection<NpgsqlConnection> connection = factory.Create(true))
            {
                try
                {   
                    NpgsqlConnection sqlConnection = connection.Open();
                    // The lock, the count and every insert run in this one transaction, so they
                    // commit or roll back together.
                    using (NpgsqlTransaction sqlTransaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        try
                        {
                            using (NpgsqlCommand command = sqlConnection.CreateCommand())
                            {
                                command.Transaction = sqlTransaction;
                                // The lock statement runs before the count, so both the count and
                                // the insert path chosen from it follow the lock within the same
                                // transaction.
                                command.CommandText = PGResources.Sql_LockTableDeviceEvents;
                                command.ExecuteNonQuery();

                                //
                                // if no data are present don't bother to check wether the data are there or not
                                //
                                command.CommandText = PGResources.Sql_CountDeviceEvents;
                                // These three parameters stay on the command after the count. Both
                                // workers clear the collection before adding their own, so nothing
                                // from the count reaches later statements.
                                command.Parameters.AddWithValue("@configurationRef", configurationId);
                                command.Parameters.AddWithValue("@startTime", from);
                                command.Parameters.AddWithValue("@stopTime", to);
                                // Convert.ToInt64 accepts the scalar whatever numeric type the
                                // provider returns for the count.
                                long measurementCount = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

                                // Zero means no stored event for this configuration lies in the
                                // window, so every event goes straight to insertion. Any other
                                // count makes each event be looked up before deciding whether to
                                // insert it.
                                if (measurementCount == 0)
                                {
                                    result = StoreIfNewDeviceEventsWithoutCheck(command, configurationId, deviceEvents);
                                }
                                else
                                {
                                    result = StoreIfNewDeviceEventsWithCheck(command, configurationId, deviceEvents);
                                }

                                // Commit is reached only when the worker returned without
                                // throwing, so a failure on any event leaves none of the batch
                                // committed.
                                sqlTransaction.Commit();
                            }
                        }
                        catch (NpgsqlException ex)
                        {
                            // Npgsql errors from the lock, the count or any insert roll back the
                            // whole batch before being wrapped. Exceptions of other types skip
                            // this rollback and leave the uncommitted transaction to be disposed.
                            sqlTransaction.Rollback();
                            throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    // The outer handlers cover failures outside the inner try, such as opening the
                    // connection or beginning the transaction, and turn them into the same
                    // DatabaseException message.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException is wrapped the same way, so callers see one
                    // exception type for these database failures.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Stores analog channel reports for configurationId and returns the range of analysis ids
        /// the stored procedure reports, or null for an empty list. Before the worker inserts
        /// anything, the analysis, analog-report and analog-report-batch lock statements run in
        /// that order inside one transaction. The worker writes to procedures touching all three
        /// areas.
        /// </summary>
        internal static DatabaseIdInfo StoreIfNewAnalogChannelReports(DatabaseConnectionFactory<NpgsqlConnection> factory, long configurationId, IList<IAnalogChannelReport> analogChannelReports)
        {
            if (analogChannelReports.Count == 0)
            {
                return null;
            }

            DatabaseIdInfo result;

            DateTime from = LargestPeriod.StopTime;
            DateTime to = LargestPeriod.StartTime;

            foreach (IAnalogChannelReport report in analogChannelReports)
            {
                if (report.StartTime < from)
                {
                    from = report.StartTime;
                }

                if (report.StopTime > to)
                {
                    to = report.StopTime;
                }
            }

            // Same connection, transaction and exception handling as the device-event path: Npgsql
            // errors inside roll back and everything is wrapped as DatabaseException.
            using (DatabaseConnection<NpgsqlConnection> connection = factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConnection = connection.Open();
                    using (NpgsqlTransaction sqlTransaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        try
                        {
                            using (NpgsqlCommand command = sqlConnection.CreateCommand())
                            {
                                command.Transaction = sqlTransaction;
                                // Analysis is locked first, the same first step as on the digital
                                // path; the report and batch locks follow.
                                command.CommandText = PGResources.Sql_LockAnalysisTable;
                                command.ExecuteNonQuery();

                                command.CommandText = PGResources.Sql_LockAnalogChannelReportsTable;
                                command.ExecuteNonQuery();

                                command.CommandText = PGResources.Sql_LockAnalogChannelReportBatchTable;
                                command.ExecuteNonQuery();

                                // The worker switches the command to StoredProcedure. CommandType
                                // does not need resetting afterwards because the command is
                                // disposed right after the commit.
                                result = StoreIfNewAnalogChannelReportsWithCheck(command, configurationId, analogChannelReports);

                                sqlTransaction.Commit();
                            }
                        }
                        catch (NpgsqlException ex)
                        {
                            sqlTransaction.Rollback();
                            throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Digital counterpart of the analog path. Only the analysis and digital-report lock
        /// statements run, because the digital worker writes no batch rows.
        /// </summary>
        internal static DatabaseIdInfo StoreIfNewDigitalChannelReports(DatabaseConnectionFactory<NpgsqlConnection> factory, long configurationId, IList<IDigitalChannelReport> digitalChannelReports)
        {
            if (digitalChannelReports.Count == 0)
            {
                return null;
            }

            DatabaseIdInfo result;

            DateTime from = LargestPeriod.StopTime;
            DateTime to = LargestPeriod.StartTime;

            foreach (IDigitalChannelReport report in digitalChannelReports)
            {
                if (report.StartTime < from)
                {
                    from = report.StartTime;
                }

                if (report.StopTime > to)
                {
                    to = report.StopTime;
                }
            }

            using (DatabaseConnection<NpgsqlConnection> connection = factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConnection = connection.Open();
                    using (NpgsqlTransaction sqlTransaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        try
                        {
                            using (NpgsqlCommand command = sqlConnection.CreateCommand())
                            {
                                command.Transaction = sqlTransaction;
                                command.CommandText = PGResources.Sql_LockAnalysisTable;
                                command.ExecuteNonQuery();

                                command.CommandText = PGResources.Sql_LockDigitalChannelReportsTable;
                                command.ExecuteNonQuery();

                                // The worker sets CommandType and CommandText itself and returns
                                // the analysis-id range used as the result.
                                result = StoreIfNewDigitalChannelReportsWithCheck(command, configurationId, digitalChannelReports);

                                sqlTransaction.Commit();
                            }
                        }
                        catch (NpgsqlException ex)
                        {
                            sqlTransaction.Rollback();
                            throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Calls insertAnalogChannelReports3 once per report with 27 inputs and two outputs. Each
        /// report with BatchInformation is followed by a call to insertAnalogChannelReportBatch.
        /// The result is DatabaseIdInfo(smallest analysis id − 1, largest analysis id); analysis
        /// ids 41, 42 and 43 give (40, 43). Report ids from analogChannelReportRef never enter the
        /// range; they only link batch rows.
        /// </summary>
        private static DatabaseIdInfo StoreIfNewAnalogChannelReportsWithCheck(NpgsqlCommand command, long configurationId, IEnumerable<IAnalogChannelReport> analogChannelReports)
        {
            // The first returned id replaces both seeds. An empty sequence would return
            // (long.MaxValue − 1, −1), which is why the caller returns early for empty lists.
            long lastId = -1;
            long firstId = long.MaxValue;

            // Set once for the whole loop, because both procedures called below are stored
            // procedures.
            command.CommandType = CommandType.StoredProcedure;

            //
            // Insert the AnalysisId using a stored procedure.
            //
            foreach (IAnalogChannelReport report in analogChannelReports)
            {
                // CommandText is reassigned at the top of every iteration because a batch insert
                // at the end of the previous iteration may have replaced it.
                command.CommandText = "insertAnalogChannelReports3";

                int checksum = Checksum.CalculateChecksum(report);

                // Parameters are cleared and re-added in a fixed order, with values set by index 0
                // to 26. The index on each Value line must match the position of the Add just
                // before it, and inserting a parameter in the middle shifts every later index.
                command.Parameters.Clear();

                command.Parameters.Add(new NpgsqlParameter("configurationRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[0].Value = configurationId;

                command.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
                command.Parameters[1].Value = report.StartTime;

                command.Parameters.Add(new NpgsqlParameter("startTimeOffset", NpgsqlTypes.NpgsqlDbType.Bigint));
                // Offsets and durations are stored as TimeSpan ticks in Bigint columns. One tick
                // is 100 ns, so a one-hour offset is stored as 36,000,000,000.
                command.Parameters[2].Value = report.StartTimeOffset.Ticks;

                command.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
                command.Parameters[3].Value = report.StopTime;

                command.Parameters.Add(new NpgsqlParameter("stopTimeOffset", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[4].Value = report.StopTimeOffset.Ticks;

                command.Parameters.Add(new NpgsqlParameter("analysisKind", NpgsqlTypes.NpgsqlDbType.Integer));
                command.Parameters[5].Value = (int)report.AnalysisKind;

                command.Parameters.Add(new NpgsqlParameter("analogChannelRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                // The channel must already carry its stored DatabaseId, because this method writes
                // only the id reference, not the channel.
                command.Parameters[6].Value = report.Channel.DatabaseId;

                //
                // Analog part
                //
                command.Parameters.Add(new NpgsqlParameter("minValue", NpgsqlTypes.NpgsqlDbType.Integer));
                // Float values such as Min, Max and Average go through DatabaseHelper.FloatToInt
                // for the Integer columns. Double counters go through DoubleToLong for Bigint
                // columns.
                command.Parameters[7].Value = DatabaseHelper.FloatToInt(report.Min);

                command.Parameters.Add(new NpgsqlParameter("minTimestamp", NpgsqlTypes.NpgsqlDbType.Timestamp));
                command.Parameters[8].Value = report.MinTimestamp;

                command.Parameters.Add(new NpgsqlParameter("minTimestampOffset", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[9].Value = report.MinTimestampOffset.Ticks;

                command.Parameters.Add(new NpgsqlParameter("maxValue", NpgsqlTypes.NpgsqlDbType.Integer));
                command.Parameters[10].Value = DatabaseHelper.FloatToInt(report.Max);

                command.Parameters.Add(new NpgsqlParameter("maxTimestamp", NpgsqlTypes.NpgsqlDbType.Timestamp));
                command.Parameters[11].Value = report.MaxTimestamp;

                command.Parameters.Add(new NpgsqlParameter("maxTimestampOffset", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[12].Value = report.MaxTimestampOffset.Ticks;

                command.Parameters.Add(new NpgsqlParameter("averageValue", NpgsqlTypes.NpgsqlDbType.Integer));
                command.Parameters[13].Value = DatabaseHelper.FloatToInt(report.Average);

                command.Parameters.Add(new NpgsqlParameter("valueState", NpgsqlTypes.NpgsqlDbType.Smallint));
                // State, limit and mode values are cast to byte and sent as Smallint, and the
                // counter fields further down follow the same pattern.
                command.Parameters[14].Value = (byte)report.ValueState;

                command.Parameters.Add(new NpgsqlParameter("valueLimit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[15].Value = (byte)report.ValueLimit;

                command.Parameters.Add(new NpgsqlParameter("valueMode", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[16].Value = (byte)report.ValueMode;

                command.Parameters.Add(new NpgsqlParameter("counterValue", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[17].Value = DatabaseHelper.DoubleToLong(report.Counter);

                command.Parameters.Add(new NpgsqlParameter("totalCounterValue", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[18].Value = DatabaseHelper.DoubleToLong(report.TotalCounter);

                command.Parameters.Add(new NpgsqlParameter("precisin", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[19].Value = report.Precision;

                command.Parameters.Add(new NpgsqlParameter("counterState", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[20].Value = (Byte)report.CounterState;

                command.Parameters.Add(new NpgsqlParameter("counterLimit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[21].Value = (Byte)report.CounterLimit;

                command.Parameters.Add(new NpgsqlParameter("counterMode", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[22].Value = (Byte)report.CounterMode;

                command.Parameters.Add(new NpgsqlParameter("dataIntegrity", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[23].Value = (Byte)report.DataIntegrity;

                command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                command.Parameters[24].Value = checksum;

                command.Parameters.Add(new NpgsqlParameter("durationParam", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[25].Value = report.TimePeriod.Ticks;

                command.Parameters.Add(new NpgsqlParameter("flagsParam", NpgsqlTypes.NpgsqlDbType.Smallint));
                // The flags value is derived only from IsAdditionalHour through ReportFlagsToByte.
                command.Parameters[26].Value = DatabaseHelper.ReportFlagsToByte(report.IsAdditionalHour);

                // Analysis
                NpgsqlParameter analysisId = new NpgsqlParameter("analysisRef", NpgsqlTypes.NpgsqlDbType.Bigint) { Direction = ParameterDirection.Output };
                // Both output parameters are added after all inputs. Their values are only valid
                // after ExecuteNonQuery has run.
                command.Parameters.Add(analysisId);

                // analogChannelReport
                NpgsqlParameter analogChannelReportRef = new NpgsqlParameter("analogChannelReportRef", NpgsqlTypes.NpgsqlDbType.Bigint) { Direction = ParameterDirection.Output };
                command.Parameters.Add(analogChannelReportRef);

                command.ExecuteNonQuery();

                // Converts the two outputs. rpId identifies the stored report for the batch link
                // below, and aId is the analysis id that feeds the returned range.
                long rpId = Convert.ToInt64(analogChannelReportRef.Value, CultureInfo.InvariantCulture);
                long aId = Convert.ToInt64(analysisId.Value, CultureInfo.InvariantCulture);

                // Tracks the maximum and minimum independently, so the range is correct even if
                // the procedure returns ids out of order.
                if (lastId < aId)
                {
                    lastId = aId;
                }

                if (aId < firstId)
                {
                    firstId = aId;
                }

                //
                // if the batchInformation is set, store it as well
                //
                if (report.BatchInformation != null)
                {
                    // The batch object's DatabaseId is set to the report's id, not a batch row id.
                    // The next call sends it as analogChannelReportsRef to tie the batch row to
                    // its report.
                    report.BatchInformation.DatabaseId = rpId;

                    // This replaces the report procedure name on the shared command, hence the
                    // reassignment at the top of the loop.
                    command.CommandText = "insertAnalogChannelReportBatch";

                    command.Parameters.Clear();

                    command.Parameters.Add(new NpgsqlParameter("analogChannelReportsRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                    command.Parameters[0].Value = report.BatchInformation.DatabaseId;

                    command.Parameters.Add(new NpgsqlParameter("batchName", NpgsqlTypes.NpgsqlDbType.Varchar));
                    command.Parameters[1].Value = report.BatchInformation.BatchName;

                    command.Parameters.Add(new NpgsqlParameter("batchNumber", NpgsqlTypes.NpgsqlDbType.Bigint));
                    command.Parameters[2].Value = report.BatchInformation.BatchNumber;

                    command.Parameters.Add(new NpgsqlParameter("batchState", NpgsqlTypes.NpgsqlDbType.Smallint));
                    command.Parameters[3].Value = (byte)report.BatchInformation.Status;

                    command.Parameters.Add(new NpgsqlParameter("dataIntegrity", NpgsqlTypes.NpgsqlDbType.Smallint));
                    command.Parameters[4].Value = (byte)report.BatchInformation.DataIntegrity;

                    command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                    // The batch checksum is computed after the DatabaseId assignment above, from
                    // the batch information object.
                    command.Parameters[5].Value = Checksum.CalculateChecksum(report.BatchInformation);

                    command.ExecuteNonQuery();
                }
            }

            // The lower bound is one below the smallest analysis id, and the upper bound is the
            // largest.
            return new DatabaseIdInfo(firstId - 1, lastId);
        }

        /// <summary>
        /// Calls insertDigitalChannelReports3 once per report with 17 inputs and the analysisRef
        /// output. It returns DatabaseIdInfo(smallest analysis id − 1, largest analysis id), the
        /// same range rule as the analog worker.
        /// </summary>
        private static DatabaseIdInfo StoreIfNewDigitalChannelReportsWithCheck(NpgsqlCommand command, long configurationId, IEnumerable<IDigitalChannelReport> digitalChannelReports)
        {
            long lastId = -1;
            long firstId = long.MaxValue;

            // CommandText is set once before the loop because nothing inside the loop replaces it.
            command.CommandText = "insertDigitalChannelReports3";
            command.CommandType = CommandType.StoredProcedure;

            //
            // Insert the AnalysisId using a stored procedure.
            //
            foreach (IDigitalChannelReport report in digitalChannelReports)
            {
                int checksum = Checksum.CalculateChecksum(report);

                // Cleared and rebuilt in fixed positional order each iteration. Without the analog
                // block, counters start at index 7 here rather than 17.
                command.Parameters.Clear();

                command.Parameters.Add(new NpgsqlParameter("configurationRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[0].Value = configurationId;

                command.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
                command.Parameters[1].Value = report.StartTime;

                command.Parameters.Add(new NpgsqlParameter("startTimeOffset", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[2].Value = report.StartTimeOffset.Ticks;

                command.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
                command.Parameters[3].Value = report.StopTime;

                command.Parameters.Add(new NpgsqlParameter("stopTimeOffset", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[4].Value = report.StopTimeOffset.Ticks;

                command.Parameters.Add(new NpgsqlParameter("analysisKind", NpgsqlTypes.NpgsqlDbType.Integer));
                command.Parameters[5].Value = (int)report.AnalysisKind;

                command.Parameters.Add(new NpgsqlParameter("digitalChannelRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                // As on the analog path, the channel's stored DatabaseId must already be set.
                command.Parameters[6].Value = report.Channel.DatabaseId;

                command.Parameters.Add(new NpgsqlParameter("counterValue", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[7].Value = DatabaseHelper.DoubleToLong(report.Counter);

                command.Parameters.Add(new NpgsqlParameter("totalCounterValue", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[8].Value = DatabaseHelper.DoubleToLong(report.TotalCounter);

                command.Parameters.Add(new NpgsqlParameter("precisin", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[9].Value = report.Precision;

                command.Parameters.Add(new NpgsqlParameter("counterState", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[10].Value = (Byte)report.CounterState;

                command.Parameters.Add(new NpgsqlParameter("counterLimit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[11].Value = (Byte)report.CounterLimit;

                command.Parameters.Add(new NpgsqlParameter("counterMode", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[12].Value = (Byte)report.CounterMode;

                command.Parameters.Add(new NpgsqlParameter("dataIntegrity", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[13].Value = (Byte)report.DataIntegrity;

                command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                command.Parameters[14].Value = checksum;

                command.Parameters.Add(new NpgsqlParameter("durationParam", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[15].Value = report.TimePeriod.Ticks;

                command.Parameters.Add(new NpgsqlParameter("flagsParam", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[16].Value = DatabaseHelper.ReportFlagsToByte(report.IsAdditionalHour);

                // Analysis
                NpgsqlParameter analysisId = new NpgsqlParameter("analysisRef", NpgsqlTypes.NpgsqlDbType.Bigint) { Direction = ParameterDirection.Output };
                command.Parameters.Add(analysisId);

                command.ExecuteNonQuery();

                long aId = Convert.ToInt64(analysisId.Value, CultureInfo.InvariantCulture);

                // The same min/max tracking as the analog worker; ids 7 and 5 give firstId 5,
                // lastId 7 and a result of (4, 7).
                if (lastId < aId)
                {
                    lastId = aId;
                }

                if (aId < firstId)
                {
                    firstId = aId;
                }
            }

            return new DatabaseIdInfo(firstId - 1, lastId);
        }

        /// <summary>
        /// Used when the count found no stored events in the window. Every event is inserted
        /// through InsertDeviceEvent, and the range is built from the ids written back onto the
        /// events; ids 100, 101 and 102 return (99, 102).
        /// </summary>
        private static DatabaseIdInfo StoreIfNewDeviceEventsWithoutCheck(NpgsqlCommand command, long configurationId, IEnumerable<IDeviceEvent> deviceEvents)
        {   
            long lastId = -1;
            long firstId = long.MaxValue;
            // The count parameters are still on the command, but InsertDeviceEvent clears them
            // first. CommandType keeps its default of Text, which the SQL statements from the
            // resources need.
            foreach (IDeviceEvent deviceEvent in deviceEvents)
            {
                InsertDeviceEvent(command, configurationId, deviceEvent);

                if (lastId < deviceEvent.DatabaseId)
                {
                    lastId = deviceEvent.DatabaseId;
                }

                if (deviceEvent.DatabaseId < firstId)
                {
                    firstId = deviceEvent.DatabaseId;
                }
            }

            return new DatabaseIdInfo(firstId - 1, lastId);
        }

        /// <summary>
        /// Looks each event up before inserting it. A match gets the existing row's id written onto
        /// the event and is left out of the returned range, so only newly inserted events count. If
        /// every event already exists, the result is (long.MaxValue − 1, −1).
        /// </summary>
        private static DatabaseIdInfo StoreIfNewDeviceEventsWithCheck(NpgsqlCommand command, long configurationId, IEnumerable<IDeviceEvent> deviceEvents)
        {
            long lastId = -1;
            long firstId = long.MaxValue;

            // Set before the loop, because the lookups and inserts below are SQL text from the
            // resources, not procedure calls.
            command.CommandType = CommandType.Text;
            
            // check for each device event, 
            // if it is already present in the database.
            // if yes, just get the devicEventId
            // if no insert it.
            foreach (IDeviceEvent deviceEvent in deviceEvents)
            {
                // User text events use the lookup that also takes eventText as a parameter. Other
                // categories are looked up by configuration, time stamp, sequence number and data
                // integrity only.
                if (deviceEvent.EventCategory == DeviceEventCategoryType.UserTextEvent)
                {
                    command.CommandText = PGResources.SqlSelectDeviceEventIdWithEventText;
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@configurationRef", configurationId);
                    command.Parameters.AddWithValue("@timeStamp", deviceEvent.TimeStamp);
                    command.Parameters.AddWithValue("@seqNumber", deviceEvent.SeqNumber);
                    command.Parameters.AddWithValue("@eventText", deviceEvent.EventText);
                    command.Parameters.AddWithValue("@dataIntegrity", (byte) deviceEvent.DataIntegrity);
                }
                else
                {
                    command.CommandText = PGResources.SqlSelectDeviceEventId;
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@configurationRef", configurationId);
                    command.Parameters.AddWithValue("@timeStamp", deviceEvent.TimeStamp);
                    command.Parameters.AddWithValue("@seqNumber", deviceEvent.SeqNumber);
                    command.Parameters.AddWithValue("@dataIntegrity", (byte) deviceEvent.DataIntegrity);
                }

                // The DataSet uses the invariant locale so filling it does not depend on the
                // current culture.
                using (var selectDeviceEvents = new DataSet())
                {
                    selectDeviceEvents.Locale = CultureInfo.InvariantCulture;

                    // The adapter runs the command as its select command, so the lookup executes
                    // inside the transaction already attached to the command.
                    using (var dataAdapter = new NpgsqlDataAdapter(command))
                    {
                        dataAdapter.Fill(selectDeviceEvents);
                    }

                    // Only the first returned row is used, and any further matching rows are
                    // ignored.
                    if ((selectDeviceEvents.Tables.Count > 0) && (selectDeviceEvents.Tables[0].Rows.Count > 0))
                    {
                        DataRow dataRow = selectDeviceEvents.Tables[0].Rows[0];
                        // This unboxing cast requires the id column to come back as a 64-bit
                        // integer.
                        deviceEvent.DatabaseId = (long)dataRow["id"];
                    }
                    else
                    {
                        // InsertDeviceEvent replaces CommandText and the parameters. The next
                        // iteration sets both again before its lookup.
                        InsertDeviceEvent(command, configurationId, deviceEvent);

                        if (lastId < deviceEvent.DatabaseId)
                        {
                            lastId = deviceEvent.DatabaseId;
                        }

                        if (deviceEvent.DatabaseId < firstId)
                        {
                            firstId = deviceEvent.DatabaseId;
                        }
                    }
                }
            }

            return new DatabaseIdInfo(firstId - 1, lastId);
        }

        /// <summary>
        /// Inserts one device event and then its optional additional event info and calibration
        /// info rows, all through the same command. The main insert runs with ExecuteScalar, and
        /// its result becomes deviceEvent.DatabaseId, which both optional rows use as
        /// deviceEventRef, so the main insert must run first. CommandText is left holding whichever
        /// statement ran last, and callers reset it before reusing the command.
        /// </summary>
        private static void InsertDeviceEvent(NpgsqlCommand command, long configurationId, IDeviceEvent deviceEvent)
        {
            // The checksum is computed from the event before its DatabaseId is assigned.
            int checksum = Checksum.CalculateChecksum(deviceEvent);

            // Clearing first removes the count or lookup parameters left on the shared command by
            // the caller.
            command.Parameters.Clear();
            command.CommandText = PGResources.Sql_InsertDeviceEvent;

            command.Parameters.AddWithValue("@configurationRef", configurationId);
            command.Parameters.AddWithValue("@timeStamp", deviceEvent.TimeStamp);
            command.Parameters.AddWithValue("@seqNumber", deviceEvent.SeqNumber);
            command.Parameters.AddWithValue("@dataIntegrity", (byte)deviceEvent.DataIntegrity);
            command.Parameters.AddWithValue("@eventCategory", (byte)deviceEvent.EventCategory);
            command.Parameters.AddWithValue("@eventText", deviceEvent.EventText);
            command.Parameters.AddWithValue("@eventFlags", (byte)deviceEvent.Flags);
            // Null user fields are sent as DBNull.Value, the ADO.NET form of SQL NULL. The object
            // cast gives both sides of ?? a common type.
            command.Parameters.AddWithValue("@userId", deviceEvent.UserId ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("@userName", deviceEvent.UserName ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("@crc", checksum);
            command.Parameters.AddWithValue("@timeStampOffset", deviceEvent.TimeStampOffset.Ticks);

            // The scalar returned by the insert becomes the event's id. The workers read it back
            // to build the returned range.
            deviceEvent.DatabaseId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

            IAdditionalEventInfo additionalEventInfo = deviceEvent.AdditionalEventInfo;

            if (additionalEventInfo != null)
            {
                command.CommandText = PGResources.Sql_InsertAdditionalEventInfo;
                command.Parameters.Clear();

                // Links the extra event info row to the device event row inserted just above.
                command.Parameters.AddWithValue("@deviceEventRef", deviceEvent.DatabaseId);
                command.Parameters.AddWithValue("@flags", additionalEventInfo.Flags);
                command.Parameters.AddWithValue("@channelNumber", additionalEventInfo.ChannelNumber);
                command.Parameters.AddWithValue("@startTime", additionalEventInfo.StartTime);
                // Duration is cast to decimal before binding, and the parameter type follows from
                // that value.
                command.Parameters.AddWithValue("@duration", (decimal) additionalEventInfo.Duration);
                command.Parameters.AddWithValue("@highValue", DatabaseHelper.FloatToInt(additionalEventInfo.HighValue));
                command.Parameters.AddWithValue("@highValueDimension", additionalEventInfo.HighValueDimension);
                command.Parameters.AddWithValue("@amount", DatabaseHelper.DoubleToLong(additionalEventInfo.Amount));
                command.Parameters.AddWithValue("@amountDimension", additionalEventInfo.AmountDimension);
                // The checksum covers the additional event info object, separate from the event's
                // own crc.
                command.Parameters.AddWithValue("@crc", Checksum.CalculateChecksum(additionalEventInfo));
                command.Parameters.AddWithValue("@startTimeOffset", additionalEventInfo.StartTimeOffset.Ticks);

               command.ExecuteNonQuery();
            }

            IAdditionalCalibrationInfo additionalCalibrationInfo = deviceEvent.AdditionalCalibrationInfo;

            if (additionalCalibrationInfo != null)
            {
                // The calibration row is written after the optional event info row and uses the
                // same deviceEventRef.
                command.CommandText = PGResources.SqlInsertAdditionalCalibrationInfo;

                command.Parameters.Clear();

                // the flags are not saved jet
                command.Parameters.AddWithValue("@deviceEventRef", deviceEvent.DatabaseId);
                command.Parameters.AddWithValue("@deviceTag", additionalCalibrationInfo.DeviceTag);
                command.Parameters.AddWithValue("@serialNumber", additionalCalibrationInfo.SerialNumber);
                command.Parameters.AddWithValue("@deviceName", additionalCalibrationInfo.DeviceName);
                command.Parameters.AddWithValue("@orderCode", additionalCalibrationInfo.OrderCode);
                // Temperature unit, assessment and status are sent as int values, and the float
                // measurements below go through FloatToInt.
                command.Parameters.AddWithValue("@temperatureUnit", (int)additionalCalibrationInfo.TemperatureUnit);
                command.Parameters.AddWithValue("@decimal", additionalCalibrationInfo.Decimal);
                command.Parameters.AddWithValue("@operationHours", (decimal) additionalCalibrationInfo.OperationHour);
                command.Parameters.AddWithValue("@referenceTemperature", DatabaseHelper.FloatToInt(additionalCalibrationInfo.ReferenceTemperatur));
                command.Parameters.AddWithValue("@measuredTemperature", DatabaseHelper.FloatToInt(additionalCalibrationInfo.MeasuredTemperatur));
                command.Parameters.AddWithValue("@deviation", DatabaseHelper.FloatToInt(additionalCalibrationInfo.Deviation));
                command.Parameters.AddWithValue("@uncertainty", DatabaseHelper.FloatToInt(additionalCalibrationInfo.Uncertainty));
                command.Parameters.AddWithValue("@adjustment", DatabaseHelper.FloatToInt(additionalCalibrationInfo.Adjustment));
                command.Parameters.AddWithValue("@lowerAlarmLimit", DatabaseHelper.FloatToInt(additionalCalibrationInfo.LowerAllowedDeviationLimit));
                command.Parameters.AddWithValue("@upperAlarmLimit", DatabaseHelper.FloatToInt(additionalCalibrationInfo.UpperAllowedDeviationLimit));
                command.Parameters.AddWithValue("@lowerWarningValue", DatabaseHelper.FloatToInt(additionalCalibrationInfo.LowerWarningValue));
                command.Parameters.AddWithValue("@upperWarningValue", DatabaseHelper.FloatToInt(additionalCalibrationInfo.UpperWarningValue));
                command.Parameters.AddWithValue("@assessment", (int)additionalCalibrationInfo.Assessment);
                command.Parameters.AddWithValue("@calibrationId", (decimal) additionalCalibrationInfo.CalibrationId);
                command.Parameters.AddWithValue("@status", (int)additionalCalibrationInfo.Status);
                command.Parameters.AddWithValue("@certificateNumber", additionalCalibrationInfo.CertificateNumber);
                // The checksum covers the calibration info object itself.
                command.Parameters.AddWithValue("@crc", Checksum.CalculateChecksum(additionalCalibrationInfo));
                command.Parameters.AddWithValue("@extendedOrderCode", additionalCalibrationInfo.ExtendedOrderCode);
                command.Parameters.AddWithValue("@ehOrderNumber", additionalCalibrationInfo.EhOrderNumber);
                command.Parameters.AddWithValue("@customerOrderNumber", additionalCalibrationInfo.CustomerOrderNumber);
                command.Parameters.AddWithValue("@buildInCeramicReference", additionalCalibrationInfo.BuildInCeramicReference);

                // After this statement the command still holds the calibration insert. Both
                // callers reassign CommandText and clear parameters before their next use.
                command.ExecuteNonQuery();
            }
        }
    }
}
