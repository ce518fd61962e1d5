/*
 * Reads stored analog and digital channel reports for one channel and configuration. It chooses
 * among several SQL statements according to the caller's flags and turns each row into a report
 * object. Both methods follow the same path: open a connection from _factory, begin a
 * read-committed transaction, bind parameters, fill a DataSet, commit, then map the rows and
 * recompute each report's checksum. A row whose stored crc disagrees with that checksum, or which
 * is already marked invalid, gets the ChecksumInvalid flag and makes the whole list invalid, yet
 * is still returned. Oracle errors and InvalidOperationException are wrapped in DatabaseException,
 * and a query that returns no table yields an empty valid list.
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
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Oracle.DataAccess.Client;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    /// <summary>
    ///   Represents a database layer for all Measurement related information.<br />
    ///   This may use Database specific datatypes and queries and must not be exposed to the outside!
    /// </summary>
    internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        #region Single Channel Report Methods

        /// <summary>
        /// Selects analog channel reports in one of four ways. When both reportStopId and
        /// maxResults are given it reads a page keyed on reportStopId and limited by maxResults.
        /// Otherwise it runs a time-window query chosen by isStopTimeSelected first, then by
        /// isKindAvailable with kind, and lastly one without kind. Batch details are attached only
        /// when no kind filter was requested or the kind is external.
        /// </summary>
        private DatabaseResultList<IAnalogChannelReport> SelectAnalogChannelReports(IChannel analogChannel, long configurationId,
                                                                                    IPeriod period, AnalysisType kind,
                                                                                    bool isKindAvailable,
                                                                                    bool isStopTimeSelected, long? reportStopId, int? maxResults)
        {
            // Only the channel is checked. Period is read only in the time-window branches, so it
            // may be null when paging by reportStopId.
            if (analogChannel == null)
                throw new ArgumentNullException("analogChannel");

            // The factory is disposed when this block ends; the connection it opens has no using
            // of its own here.
            using (var connectionFactory = _factory.Create(true))
            {
                try
                {
                    // Opening sits inside the outer try, so a failure to connect or to begin the
                    // transaction is also reported as DatabaseException.
                    var connection = connectionFactory.Open();
                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            try
                            {
                                // Paging needs both values; with only one of them set, the method
                                // falls back to the time-window queries.
                                if (reportStopId.HasValue && maxResults.HasValue)
                                {
                                    command.CommandText = ORResources.Sql_SelectAnalogChannelReportBatchWithoutKindByStopId;
                                    // In this branch no kind is bound and period is not read.
                                    command.Parameters.Add(":configurationRef", OracleDbType.Int64, configurationId, ParameterDirection.Input);
                                    command.Parameters.Add(":analogChannelRef", OracleDbType.Int64, analogChannel.DatabaseId, ParameterDirection.Input);
                                    // The id and limit are added without an explicit type, so
                                    // ODP.NET infers the Oracle type from the long and int values.
                                    command.Parameters.Add(":id", reportStopId.Value);
                                    command.Parameters.Add(":maxResults", maxResults.Value);
                                }
                                else
                                {
                                    // Stop-time selection takes precedence over isKindAvailable:
                                    // kind is bound in this branch whatever that flag says.
                                    if (isStopTimeSelected)
                                    {
                                        command.CommandText = ORResources.Sql_SelectAnalogChannelReportBatchWithKindByStopTime;
                                        // Kind is added before configuration, channel and times.
                                        // ODP.NET binds by position unless BindByName is set, so
                                        // these SQL texts must expect kind as their first
                                        // placeholder.
                                        command.Parameters.Add(":kind", (byte)kind);
                                    }
                                    else if (isKindAvailable)
                                    {
                                        // External kinds use the batch variant of the kind query.
                                        // For other kinds the batch lookup below is skipped too,
                                        // because when isKindAvailable is true it requires an
                                        // external kind.
                                        if(AnalyisTypeCheck.IsExternal(kind))  
                                            command.CommandText = ORResources.Sql_SelectAnalogChannelReportBatchWithKind;
                                        else
                                            command.CommandText = ORResources.Sql_SelectAnalogChannelReportWithKind;

                                        command.Parameters.Add(":kind", (byte) kind);
                                    }
                                    else
                                    {
                                        // With no kind filter, reports of every kind in the period
                                        // are read and batch information is always looked for.
                                        command.CommandText = ORResources.Sql_SelectAnalogChannelReportBatchWithoutKind;
                                    }

                                    // All time-window branches share these four parameters, which
                                    // come after :kind where that is present.
                                    command.Parameters.Add(":configurationRef", OracleDbType.Int64, configurationId, ParameterDirection.Input);
                                    command.Parameters.Add(":analogChannelRef", OracleDbType.Int64, analogChannel.DatabaseId, ParameterDirection.Input);
                                    command.Parameters.Add(":startTime", period.StartTime);
                                    command.Parameters.Add(":stopTime", period.StopTime);
                                }

                                using (var result = new DataSet { Locale = CultureInfo.InvariantCulture })
                                {
                                    using (var adapter = new OracleDataAdapter(command))
                                    {
                                        adapter.Fill(result);
                                    }

                                    // The commit follows Fill because all rows are already in
                                    // memory. After this point, mapping errors such as an
                                    // InvalidCastException from a null column are not
                                    // OracleException, so they skip the rollback and the wrapping
                                    // below.
                                    transaction.Commit();

                                    // Without a table, control leaves the using blocks and reaches
                                    // the empty valid list at the end of the method.
                                    if (result.Tables.Count > 0)
                                    {
                                        var list = new List<IAnalogChannelReport>();
                                        // One failing row is enough to mark the whole list
                                        // invalid.
                                        var valid = true;
                                        foreach (DataRow row in result.Tables[0].Rows)
                                        {
                                            // Offsets and duration are stored as tick counts and
                                            // rebuilt with new TimeSpan(long); for example,
                                            // 36000000000 ticks is one hour. Measured values come
                                            // back from stored integers through DatabaseHelper.
                                            // Enum columns go through Enum.ToObject, which also
                                            // accepts numbers that no member defines.
                                            var report = new AnalogChannelReport
                                                {
                                                    DatabaseId = Convert.ToInt64(row["id"], CultureInfo.InvariantCulture),
                                                    Channel = analogChannel,
                                                    StartTime = (DateTime) row["startTime"],
                                                    StartTimeOffset = new TimeSpan(Convert.ToInt64(row["startTimeOffset"], CultureInfo.InvariantCulture)),
                                                    StopTime = (DateTime) row["stopTime"],
                                                    StopTimeOffset = new TimeSpan(Convert.ToInt64(row["stopTimeOffset"], CultureInfo.InvariantCulture)),
                                                    AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), Convert.ToInt32(row["kind"], CultureInfo.InvariantCulture)),
                                                    DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture)),
                                                    Min = DatabaseHelper.IntToFloat(Convert.ToInt32(row["minValue"], CultureInfo.InvariantCulture)),
                                                    MinTimestamp = (DateTime) row["minTimestamp"],
                                                    MinTimestampOffset = new TimeSpan(Convert.ToInt64(row["minTimestampOffset"], CultureInfo.InvariantCulture)),
                                                    Max = DatabaseHelper.IntToFloat(Convert.ToInt32(row["maxValue"], CultureInfo.InvariantCulture)),
                                                    MaxTimestamp = (DateTime) row["maxTimestamp"],
                                                    MaxTimestampOffset = new TimeSpan(Convert.ToInt64(row["maxTimestampOffset"], CultureInfo.InvariantCulture)),
                                                    Average = DatabaseHelper.IntToFloat(Convert.ToInt32(row["averageValue"], CultureInfo.InvariantCulture)),
                                                    ValueState = (StateType)Enum.ToObject(typeof(StateType), Convert.ToByte(row["valueState"], CultureInfo.InvariantCulture)),
                                                    ValueLimit = (LimitType)Enum.ToObject(typeof(LimitType), Convert.ToByte(row["valueLimit"], CultureInfo.InvariantCulture)),
                                                    ValueMode = (CounterType)Enum.ToObject(typeof(CounterType), Convert.ToByte(row["valueMode"], CultureInfo.InvariantCulture)),
                                                    Counter = DatabaseHelper.LongToDouble(Convert.ToInt64(row["counterValue"], CultureInfo.InvariantCulture)),
                                                    TotalCounter = DatabaseHelper.LongToDouble(Convert.ToInt64(row["totalCounterValue"], CultureInfo.InvariantCulture)),
                                                    CounterState = (StateType)Enum.ToObject(typeof(StateType), Convert.ToByte(row["counterState"], CultureInfo.InvariantCulture)),
                                                    CounterLimit = (LimitType)Enum.ToObject(typeof(LimitType), Convert.ToByte(row["counterLimit"], CultureInfo.InvariantCulture)),
                                                    CounterMode = (CounterType)Enum.ToObject(typeof(CounterType), Convert.ToByte(row["counterMode"], CultureInfo.InvariantCulture)),
                                                    Precision = Convert.ToByte(row["precision"], CultureInfo.InvariantCulture),
                                                    TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
                                                };
                                            // Only the additional-hour marker is decoded from the
                                            // flags byte.
                                            var flagByte = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                            report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flagByte);

                                            if (!isKindAvailable || AnalyisTypeCheck.IsExternal(kind))
                                            {
                                                // Column index 30 decides whether the row has batch
                                                // details; when it is null the report keeps no batch
                                                // information.
                                                if (!row.IsNull(30))
                                                { 
                                                    var batchInfo = new AnalogChannelReportBatch
                                                        {
                                                            BatchName = (string) row["name"],
                                                            BatchNumber = Convert.ToUInt32(row["batchNumber"], CultureInfo.InvariantCulture),
                                                            Status = (ReportBatchStates) Enum.ToObject(typeof (ReportBatchStates), Convert.ToByte(row["batchState"], CultureInfo.InvariantCulture))
                                                        };
                                                    report.BatchInformation = batchInfo;
                                                }
                                            }

                                            // The checksum is recomputed only after the report is
                                            // fully built, batch details and IsAdditionalHour
                                            // included.
                                            int crc = Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture);
                                            int checksum = Checksum.CalculateChecksum(report);
                                            // A row already flagged invalid in the database stays
                                            // invalid even when the checksums agree. The flag is
                                            // OR-ed in, so other integrity bits are kept.
                                            if (crc != checksum || report.DataIntegrity.IsChecksumInvalid())
                                            {
                                                report.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                                valid = false;
                                            }

                                            // Invalid rows stay in the list; only their flag and
                                            // the list's validity mark them.
                                            list.Add(report);
                                        }

                                        // The list's valid flag is true only if every row passed
                                        // the check, so an empty table gives an empty list marked
                                        // valid.
                                        return new DatabaseResultList<IAnalogChannelReport>(list, valid);
                                    }
                                }
                            }
                            catch (OracleException oe)
                            {
                                // Rollback runs only for Oracle errors raised while binding,
                                // filling or committing.
                                transaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                            }
                        }
                    }
                }
                catch (OracleException oe)
                {
                    // Reached for Oracle errors outside the inner try, such as while opening the
                    // connection or beginning the transaction.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                catch (InvalidOperationException ioe)
                {
                    // Query was likely aborted
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ioe);
                }
            }

            return new DatabaseResultList<IAnalogChannelReport>(new List<IAnalogChannelReport>(), true);
        }

        /// <summary>
        /// Selects digital channel reports with the same choice of queries as the analog method,
        /// except that a kind filter always uses one query and no batch information is read. A null
        /// digitalChannel is not checked and fails with NullReferenceException when its DatabaseId
        /// is read.
        /// </summary>
        private DatabaseResultList<IDigitalChannelReport> SelectDigitalChannelReports(IChannel digitalChannel,
                                                                                      long configurationId, IPeriod period,
                                                                                      AnalysisType kind, bool isKindAvailable,
                                                                                      bool isStopTimeSelected,
                                                                                      long? reportStopId, int? maxResults)
        {
            using (var connectionFactory = _factory.Create(true))
            {
                try
                {
                    var connection = connectionFactory.Open();
                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            try
                            {
                                // As for analog reports, paging applies only when both
                                // reportStopId and maxResults are set.
                                if (reportStopId.HasValue && maxResults.HasValue)
                                {
                                    command.CommandText = ORResources.Sql_SelectDigitalChannelReportByStopId;
                                    command.Parameters.Add(":configurationRef", OracleDbType.Int64, configurationId, ParameterDirection.Input);
                                    command.Parameters.Add(":digitalChannelRef", OracleDbType.Int64, digitalChannel.DatabaseId, ParameterDirection.Input);
                                    // Here the id and limit get explicit Int64 and Int32 types
                                    // instead of inferred ones.
                                    command.Parameters.Add(":id", OracleDbType.Int64, reportStopId.Value, ParameterDirection.Input);
                                    command.Parameters.Add(":maxResults", OracleDbType.Int32, maxResults.Value, ParameterDirection.Input);
                                }
                                else
                                {
                                    // Unlike the analog method, :kind is added last in both kind
                                    // branches, so under positional binding these SQL texts must
                                    // expect it after the time bounds.
                                    if (isStopTimeSelected)
                                    {
                                        command.CommandText = ORResources.Sql_SelectDigitalChannelReportWithKindByStopTime;
                                        command.Parameters.Add(":configurationRef", OracleDbType.Int64, configurationId, ParameterDirection.Input);
                                        command.Parameters.Add(":digitalChannelRef", OracleDbType.Int64, digitalChannel.DatabaseId, ParameterDirection.Input);
                                        command.Parameters.Add(":startTime", period.StartTime);
                                        command.Parameters.Add(":stopTime", period.StopTime);
                                        command.Parameters.Add(":kind", (byte)kind);
                                    }
                                    else if (isKindAvailable)
                                    {
                                        command.CommandText = ORResources.Sql_SelectDigitalChannelReportWithKind;
                                        command.Parameters.Add(":configurationRef", OracleDbType.Int64, configurationId, ParameterDirection.Input);
                                        command.Parameters.Add(":digitalChannelRef", OracleDbType.Int64, digitalChannel.DatabaseId, ParameterDirection.Input);
                                        command.Parameters.Add(":startTime", period.StartTime);
                                        command.Parameters.Add(":stopTime", period.StopTime);
                                        command.Parameters.Add(":kind", (byte)kind);
                                    }
                                    else
                                    {
                                        command.CommandText = ORResources.Sql_SelectDigitalChannelReport;
                                        command.Parameters.Add(":configurationRef", OracleDbType.Int64, configurationId, ParameterDirection.Input);
                                        command.Parameters.Add(":digitalChannelRef", OracleDbType.Int64, digitalChannel.DatabaseId, ParameterDirection.Input);
                                        command.Parameters.Add(":startTime", period.StartTime);
                                        command.Parameters.Add(":stopTime", period.StopTime);
                                    }
                                }

                                using (var result = new DataSet { Locale = CultureInfo.InvariantCulture })
                                {
                                    using (var adapter = new OracleDataAdapter(command))
                                    {
                                        adapter.Fill(result);
                                    }

                                    transaction.Commit();

                                    if (result.Tables.Count > 0)
                                    {
                                        var list = new List<IDigitalChannelReport>();
                                        var valid = true;
                                        foreach (DataRow row in result.Tables[0].Rows)
                                        {
                                            // Digital reports map only counter values, states and
                                            // timing; DatabaseHelper.LongToDouble restores the
                                            // counters from their stored integer form.
                                            var report = new DigitalChannelReport
                                                {
                                                    DatabaseId = Convert.ToInt64(row["id"], CultureInfo.InvariantCulture),
                                                    Channel = digitalChannel, 
                                                    StartTime = (DateTime)row["startTime"],
                                                    StartTimeOffset = new TimeSpan(Convert.ToInt64(row["startTimeOffset"], CultureInfo.InvariantCulture)),
                                                    StopTime = (DateTime)row["stopTime"],
                                                    StopTimeOffset = new TimeSpan(Convert.ToInt64(row["stopTimeOffset"], CultureInfo.InvariantCulture)),
                                                    AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), Convert.ToInt32(row["kind"], CultureInfo.InvariantCulture)),
                                                    DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture)),
                                                    Counter = DatabaseHelper.LongToDouble(Convert.ToInt64(row["counterValue"], CultureInfo.InvariantCulture)),
                                                    TotalCounter = DatabaseHelper.LongToDouble(Convert.ToInt64(row["totalCounterValue"], CultureInfo.InvariantCulture)),
                                                    Precision = Convert.ToByte(row["precision"], CultureInfo.InvariantCulture),
                                                    CounterState = (StateType)Enum.ToObject(typeof(StateType), Convert.ToByte(row["counterState"], CultureInfo.InvariantCulture)),
                                                    CounterLimit = (LimitType)Enum.ToObject(typeof(LimitType), Convert.ToByte(row["counterLimit"], CultureInfo.InvariantCulture)),
                                                    CounterMode = (CounterType)Enum.ToObject(typeof(CounterType), Convert.ToByte(row["counterMode"], CultureInfo.InvariantCulture)),
                                                    TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
                                                };
                                            var flagByte = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                            report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flagByte);

                                            int crc = Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture);
                                            int checksum = Checksum.CalculateChecksum(report);
                                            // The same integrity rule applies as for analog
                                            // reports: a crc mismatch or an existing invalid flag
                                            // marks the row and makes the whole list invalid.
                                            if (crc != checksum || report.DataIntegrity.IsChecksumInvalid())
                                            {
                                                report.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                                valid = false;
                                            }

                                            list.Add(report);
                                        }

                                        return new DatabaseResultList<IDigitalChannelReport>(list, valid);
                                    }
                                }
                            }
                            catch (OracleException oe)
                            {
                                // As in the analog method, rollback happens only for Oracle errors
                                // from binding, filling or committing.
                                transaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                            }
                        }
                    }
                }
                catch (OracleException oe)
                {
                    // Connection and transaction errors raised outside the inner try end up here.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                catch (InvalidOperationException ioe)
                {
                    // Query was likely aborted
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ioe);
                }
            }

            // Returned when the query produced no table at all.
            return new DatabaseResultList<IDigitalChannelReport>(new List<IDigitalChannelReport>(), true);
        }

        #endregion
    }
}
