/*
 * Reads analog channel reports from Oracle, writes digital channel reports, and routes every
 * digital read overload to the shared SelectDigitalChannelReports. All three paths get a
 * connection from _factory, run their statements inside one read-committed transaction and wrap
 * Oracle or invalid-operation errors in a DatabaseException. The analog read rebuilds each report
 * from its stored column encodings. It then recomputes the report's checksum and flags any report
 * whose checksum fails instead of dropping it. The digital write locks two tables, inserts every
 * report through a stored procedure, commits once, and returns the range of database ids that came
 * back.
 */
using System;
using System.Data;
using System.Globalization;
using System.Collections.Generic;

using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;

using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;

using Jalvirio.Fdm.Common.BusinessEntities.Reports;


namespace Jalvirio.Fdm.Database.OracleAdapter
{
    internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Returns one page of analog reports for the channel and configuration within the period.
        /// The page is marked incomplete when at least one report fails its checksum check. If the
        /// fill yields no table, the method falls through to an empty page that is marked complete.
        /// </summary>
        public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel, long configurationId, IPeriod period,
            AnalysisType analysisType, bool useStopTimeOnly, int maxResults)
        {
            // Both arguments are checked before any connection is opened, so a null argument never
            // touches the database.
            if (analogChannel == null)
            {
                throw new ArgumentNullException("analogChannel");
            }
            if (period == null)
            {
                throw new ArgumentNullException("period");
            }

            // The using block disposes the connection wrapper on every exit path, including the
            // exceptions rethrown below.
            using (var databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = databaseConnection.Open();

                    // The read runs in its own transaction and command. Both are disposed at the
                    // end of this block, whether the code commits or rolls back.
                    using (OracleTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;

                        try
                        {
                            // The two statement texts are interchangeable here: each must accept
                            // the same six named parameters bound below.
                            if (useStopTimeOnly)
                            {
                                command.CommandText = Properties.ORResources.Sql_SelectAnalogChannelReportBatchWithKindByStopTimeAndLimit;
                            }
                            else
                            {
                                command.CommandText = Properties.ORResources.Sql_SelectAnalogChannelReportBatchWithKindAndLimit;
                            }

                            // The analysis kind is sent as its byte value. The kind read back from
                            // each row is converted separately through Convert.ToInt32.
                            command.Parameters.Add(":kind", (byte)analysisType);
                            command.Parameters.Add(":configurationRef", OracleDbType.Int64, configurationId, ParameterDirection.Input);
                            command.Parameters.Add(":analogChannelRef", OracleDbType.Int64, analogChannel.DatabaseId, ParameterDirection.Input);
                            // The period bounds are bound as DateTime values; their offsets are
                            // not sent.
                            command.Parameters.Add(":startTime", period.StartTime);
                            command.Parameters.Add(":stopTime", period.StopTime);
                            command.Parameters.Add(":maxResults", maxResults);

                            using (var dataSet = new DataSet())
                            {
                                // An invariant locale keeps the DataSet's own string comparisons
                                // and formatting independent of the machine's culture.
                                dataSet.Locale = CultureInfo.InvariantCulture;

                                using (var adapter = new OracleDataAdapter(command))
                                {
                                    adapter.Fill(dataSet);
                                }

                                // The commit happens right after the fill and before any row is
                                // converted. A conversion or cast failure in the loop therefore
                                // surfaces after the transaction has already ended.
                                transaction.Commit();

                                if (dataSet.Tables.Count > 0)
                                {
                                    var analogChannelReports = new List<IAnalogChannelReport>();
                                    // Starts true and is only ever set to false, so a single bad
                                    // report marks the whole page incomplete.
                                    bool resultPageComplete = true;

                                    foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                                    {
                                        // Offsets and the duration are stored as tick counts, so a
                                        // stored 36000000000 becomes a one-hour TimeSpan. Min, max
                                        // and average come back as ints decoded by IntToFloat, and
                                        // the two counters as longs decoded by LongToDouble. Enum
                                        // columns are read as bytes, except kind, which is read as
                                        // an int. A DBNull in any of these columns makes the cast
                                        // or conversion throw.
                                        var analogChannelReport = new AnalogChannelReport
                                        {
                                            DatabaseId = Convert.ToInt64(dataRow["id"], CultureInfo.InvariantCulture),
                                            Channel = analogChannel,
                                            StartTime = (DateTime)dataRow["startTime"],
                                            StartTimeOffset = new TimeSpan(Convert.ToInt64(dataRow["startTimeOffset"], CultureInfo.InvariantCulture)),
                                            StopTime = (DateTime)dataRow["stopTime"],
                                            StopTimeOffset = new TimeSpan(Convert.ToInt64(dataRow["stopTimeOffset"], CultureInfo.InvariantCulture)),
                                            AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType),
                                                Convert.ToInt32(dataRow["kind"], CultureInfo.InvariantCulture)),
                                            DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType),
                                                Convert.ToByte(dataRow["dataIntegrity"], CultureInfo.InvariantCulture)),
                                            Min = DatabaseHelper.IntToFloat(Convert.ToInt32(dataRow["minValue"], CultureInfo.InvariantCulture)),
                                            MinTimestamp = (DateTime)dataRow["minTimestamp"],
                                            MinTimestampOffset = new TimeSpan(Convert.ToInt64(dataRow["minTimestampOffset"], CultureInfo.InvariantCulture)),
                                            Max = DatabaseHelper.IntToFloat(Convert.ToInt32(dataRow["maxValue"], CultureInfo.InvariantCulture)),
                                            MaxTimestamp = (DateTime)dataRow["maxTimestamp"],
                                            MaxTimestampOffset = new TimeSpan(Convert.ToInt64(dataRow["maxTimestampOffset"], CultureInfo.InvariantCulture)),
                                            Average = DatabaseHelper.IntToFloat(Convert.ToInt32(dataRow["averageValue"], CultureInfo.InvariantCulture)),
                                            ValueState = (StateType)Enum.ToObject(typeof(StateType),
                                                Convert.ToByte(dataRow["valueState"], CultureInfo.InvariantCulture)),
                                            ValueLimit = (LimitType)Enum.ToObject(typeof(LimitType),
                                                Convert.ToByte(dataRow["valueLimit"], CultureInfo.InvariantCulture)),
                                            ValueMode = (CounterType)Enum.ToObject(typeof(CounterType),
                                                Convert.ToByte(dataRow["valueMode"], CultureInfo.InvariantCulture)),
                                            Counter = DatabaseHelper.LongToDouble(Convert.ToInt64(dataRow["counterValue"], CultureInfo.InvariantCulture)),
                                            TotalCounter = DatabaseHelper.LongToDouble(Convert.ToInt64(dataRow["totalCounterValue"], CultureInfo.InvariantCulture)),
                                            CounterState = (StateType)Enum.ToObject(typeof(StateType),
                                                Convert.ToByte(dataRow["counterState"], CultureInfo.InvariantCulture)),
                                            CounterLimit = (LimitType)Enum.ToObject(typeof(LimitType),
                                                Convert.ToByte(dataRow["counterLimit"], CultureInfo.InvariantCulture)),
                                            CounterMode = (CounterType)Enum.ToObject(typeof(CounterType),
                                                Convert.ToByte(dataRow["counterMode"], CultureInfo.InvariantCulture)),
                                            Precision = Convert.ToByte(dataRow["precision"], CultureInfo.InvariantCulture),
                                            TimePeriod = new TimeSpan(Convert.ToInt64(dataRow["duration"], CultureInfo.InvariantCulture))
                                        };

                                        // The flags column is one byte from which only the
                                        // additional-hour bit is taken. It is the counterpart of
                                        // ReportFlagsToByte on the write side.
                                        byte flags = Convert.ToByte(dataRow["flags"], CultureInfo.InvariantCulture);
                                        analogChannelReport.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);

                                        //get batch information if the report was written during an external analysis
                                        if (AnalyisTypeCheck.IsExternal(analysisType) && !dataRow.IsNull(30))
                                        {
                                            // Batch columns are read only for external analysis
                                            // types and only when column index 30 is not null.
                                            // Because that index is positional, the select
                                            // statement must keep a batch column at that position.
                                            var batch = new AnalogChannelReportBatch
                                            {
                                                BatchName = (string)dataRow["name"],
                                                BatchNumber = Convert.ToUInt32(dataRow["batchNumber"], CultureInfo.InvariantCulture),
                                                Status = (ReportBatchStates)Enum.ToObject(typeof(ReportBatchStates),
                                                    Convert.ToByte(dataRow["batchState"], CultureInfo.InvariantCulture))
                                            };

                                            // Reports without batch data keep whatever
                                            // BatchInformation the AnalogChannelReport constructor
                                            // leaves.
                                            analogChannelReport.BatchInformation = batch;
                                        }

                                        //check report for data corruption
                                        int crc = Convert.ToInt32(dataRow["crc"], CultureInfo.InvariantCulture);
                                        // The checksum is computed only after every field,
                                        // including batch data and the additional-hour flag, has
                                        // been assigned. It is compared with the stored crc
                                        // column.
                                        int crcCheckSum = Checksum.CalculateChecksum(analogChannelReport);
                                        // A report counts as corrupt if the recomputed checksum
                                        // differs or if its stored integrity already carries the
                                        // checksum-invalid mark. Either way it is still added to
                                        // the result.
                                        if (crc != crcCheckSum || analogChannelReport.DataIntegrity.IsChecksumInvalid())
                                        {
                                            // The bitwise OR keeps the integrity bits already read
                                            // from the row and adds the invalid mark.
                                            analogChannelReport.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                            resultPageComplete = false;
                                        }

                                        analogChannelReports.Add(analogChannelReport);
                                    }

                                    // The list keeps the row order of the query result.
                                    return new DatabaseResultList<IAnalogChannelReport>(analogChannelReports, resultPageComplete);
                                }
                            }
                        }
                        catch (OracleException ex)
                        {
                            // Oracle errors raised after the transaction begins roll it back
                            // before being wrapped. The DatabaseException is not caught by the
                            // outer OracleException handler.
                            transaction.Rollback();
                            throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
                        }
                    }

                }
                catch (OracleException ex)
                {
                    // Catches Oracle errors from opening the connection or beginning the
                    // transaction, which happen outside the inner try.
                    throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // An InvalidOperationException from anywhere in the block is wrapped in the
                    // same DatabaseException, without an explicit rollback.
                    throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
                }
            }

            // Reached only when the fill produced no table.
            return new DatabaseResultList<IAnalogChannelReport>(new List<IAnalogChannelReport>(), true);
        }

        /// <summary>
        /// Inserts every digital report in a single transaction through the
        /// insertDigitalChannelReports2 procedure, then returns the range of ids it reported. If
        /// one insert fails, the rollback undoes all of them.
        /// </summary>
        public DatabaseIdInfo StoreIfNewDigitalChannelReports(long configurationId,
           IList<IDigitalChannelReport> digitalChannelReports)
        {
            // These sentinels are lowered or raised by each returned id. With an empty list they
            // stay as they are, and the result becomes (long.MaxValue - 1, -1).
            long lastDatabaseId = -1;
            long firstDatabaseId = long.MaxValue;

            // This check runs before the connection is opened. A null Channel inside an item is
            // not checked and would throw while its parameters are being bound.
            if (digitalChannelReports == null)
            {
                throw new ArgumentNullException("digitalChannelReports");
            }

            using (var databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = databaseConnection.Open();

                    using (OracleTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        try
                        {
                            using (OracleCommand command = connection.CreateCommand())
                            {
                                command.Transaction = transaction;

                                // Both lock statements run inside the transaction before any
                                // insert, so the locks cover all inserts until the commit or
                                // rollback.
                                command.CommandText = Properties.ORResources.Sql_LockAnalysisTable;
                                command.ExecuteNonQuery();
                                command.CommandText = Properties.ORResources.Sql_LockDigitalChannelReportsTable;
                                command.ExecuteNonQuery();
                                // The command switches to stored-procedure mode only after the two
                                // lock statements have run as plain text. Reordering these lines
                                // would execute the lock SQL as a procedure name.
                                command.CommandText = "insertDigitalChannelReports2";
                                command.CommandType = CommandType.StoredProcedure;

                                foreach (IDigitalChannelReport digitalChannelReport in digitalChannelReports)
                                {
                                    // The checksum is computed from the report as passed in and is
                                    // stored in crcParam. On read, a recomputation over the same
                                    // fields is expected to match it.
                                    int crcCheckSum = Checksum.CalculateChecksum(digitalChannelReport);

                                    // The same command is reused for every report, so the previous
                                    // parameters must be cleared. Values are then set by index 0
                                    // to 17, which means the Add calls must stay in exactly this
                                    // order.
                                    command.Parameters.Clear();

                                    command.Parameters.Add(new OracleParameter("configurationRefParam", OracleDbType.Int64));
                                    command.Parameters[0].Value = configurationId;

                                    command.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                                    command.Parameters[1].Value = digitalChannelReport.StartTime;

                                    command.Parameters.Add(new OracleParameter("startTimeParamOffset", OracleDbType.Int64));
                                    // Offsets are stored as raw ticks, which the read side turns
                                    // back into TimeSpan.
                                    command.Parameters[2].Value = digitalChannelReport.StartTimeOffset.Ticks;

                                    command.Parameters.Add(new OracleParameter("stopTimeParam", OracleDbType.TimeStamp));
                                    command.Parameters[3].Value = digitalChannelReport.StopTime;

                                    command.Parameters.Add(new OracleParameter("stopTimeParamOffset", OracleDbType.Int64));
                                    command.Parameters[4].Value = digitalChannelReport.StopTimeOffset.Ticks;

                                    command.Parameters.Add(new OracleParameter("analysisKindParam", OracleDbType.Int32));
                                    command.Parameters[5].Value = (int)digitalChannelReport.AnalysisKind;

                                    command.Parameters.Add(new OracleParameter("digitalChannelRefParam", OracleDbType.Int64));
                                    command.Parameters[6].Value = digitalChannelReport.Channel.DatabaseId;

                                    command.Parameters.Add(new OracleParameter("counterValueParam", OracleDbType.Int64));
                                    // DoubleToLong is the counterpart of the LongToDouble decoding
                                    // used when reports are read.
                                    command.Parameters[7].Value = DatabaseHelper.DoubleToLong(digitalChannelReport.Counter);

                                    command.Parameters.Add(new OracleParameter("totalCounterValueParam", OracleDbType.Int64));
                                    command.Parameters[8].Value = DatabaseHelper.DoubleToLong(digitalChannelReport.TotalCounter);

                                    command.Parameters.Add(new OracleParameter("precisionParam", OracleDbType.Int16));
                                    command.Parameters[9].Value = digitalChannelReport.Precision;

                                    command.Parameters.Add(new OracleParameter("counterStateParam", OracleDbType.Int16));
                                    // The enum values are sent as their byte values in Int16
                                    // parameters.
                                    command.Parameters[10].Value = (byte)digitalChannelReport.CounterState;

                                    command.Parameters.Add(new OracleParameter("counterLimitParam", OracleDbType.Int16));
                                    command.Parameters[11].Value = (byte)digitalChannelReport.CounterLimit;

                                    command.Parameters.Add(new OracleParameter("counterModeParam", OracleDbType.Int16));
                                    command.Parameters[12].Value = (byte)digitalChannelReport.CounterMode;

                                    command.Parameters.Add(new OracleParameter("dataIntegrityParam", OracleDbType.Int16));
                                    command.Parameters[13].Value = (byte)digitalChannelReport.DataIntegrity;

                                    command.Parameters.Add(new OracleParameter("crcParam", OracleDbType.Int32));
                                    command.Parameters[14].Value = crcCheckSum;

                                    command.Parameters.Add(new OracleParameter("durationParam", OracleDbType.Int64));
                                    command.Parameters[15].Value = digitalChannelReport.TimePeriod.Ticks;

                                    command.Parameters.Add(new OracleParameter("flagsParam", OracleDbType.Int16));
                                    // The additional-hour flag is packed into the flags byte that
                                    // the read side decodes with IsAdditionalHour.
                                    command.Parameters[16].Value = DatabaseHelper.ReportFlagsToByte(digitalChannelReport.IsAdditionalHour);

                                    command.Parameters.Add(new OracleParameter("tempAnalysisRef", OracleDbType.Int64));
                                    // This output parameter carries the database id that the
                                    // procedure hands back for the report just processed.
                                    command.Parameters[17].Direction = ParameterDirection.Output;

                                    command.ExecuteNonQuery();

                                    // The provider returns the output as an OracleDecimal, which
                                    // is converted to Int64. The conversion throws if the
                                    // procedure leaves the output null.
                                    var dbID = (OracleDecimal)command.Parameters[17].Value;
                                    var databaseId = Convert.ToInt64(dbID.Value, CultureInfo.InvariantCulture);

                                    // Tracks the largest and smallest ids across all reports. For
                                    // returned ids 101, 102 and 103, the result becomes (100,
                                    // 103).
                                    if (lastDatabaseId < databaseId)
                                    {
                                        lastDatabaseId = databaseId;
                                    }
                                    if (databaseId < firstDatabaseId)
                                    {
                                        firstDatabaseId = databaseId;
                                    }
                                }

                                // A single commit after the loop makes all inserts visible
                                // together.
                                transaction.Commit();
                            }
                        }
                        catch (OracleException ex)
                        {
                            // Any Oracle error during locking or inserting rolls back every insert
                            // made so far.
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

            // The lower bound is returned as one less than the smallest id. With ids 101 to 103,
            // that gives 100.
            return new DatabaseIdInfo(firstDatabaseId - 1, lastDatabaseId);
        }


        /// <summary>
        /// Selects by report stop id and result limit. It passes no period, an invalid analysis
        /// kind and both flags false.
        /// </summary>
        public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId,
            long reportStopId, int maxResults)
        {
            return SelectDigitalChannelReports(digitalChannel, configurationId, null, AnalysisType.Invalid,
                                               false, false, reportStopId, maxResults);
        }

        public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId,
                                                             IPeriod period)
        {
            // Selects by period only. It passes an invalid kind, both flags false and null for the
            // stop id and limit.
            return SelectDigitalChannelReports(digitalChannel, configurationId, period, AnalysisType.Invalid, false, false, null, null);
        }

        public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId,
                                                             IPeriod period, AnalysisType kind)
        {
            // Same as the period overload, but passes the given kind with the first flag set to
            // true.
            return SelectDigitalChannelReports(digitalChannel, configurationId, period, kind, true, false, null, null);
        }

        public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReportsByStopTime(IChannel digitalChannel, long configurationId,
            IPeriod period, AnalysisType kind)
        {
            // Same as the kind overload, except the second flag is also true. This matches the
            // stop-time naming of the analog query choice.
            return SelectDigitalChannelReports(digitalChannel, configurationId, period, kind, true, true, null, null);
        }
    }
}
