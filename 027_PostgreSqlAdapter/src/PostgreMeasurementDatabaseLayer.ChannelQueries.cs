/*
 * Reads stored analog and digital channel reports for one channel and configuration from
 * PostgreSQL and turns each result row into a report object. Both methods open a connection from
 * _factory, start a ReadCommitted transaction and pick one SQL text from the resources based on
 * the arguments. They then fill a DataSet, commit, map the rows and compare each against its
 * stored crc. A checksum mismatch does not drop the row: it marks that report's integrity and
 * clears the list-wide valid flag. Npgsql and invalid-operation errors are rethrown as
 * DatabaseException.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using Npgsql;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;

#endregion

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    internal partial class PostgreMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Returns the analog reports of one channel and configuration, selected by the period or,
        /// when both reportStopId and maxResults are given, by the stop-id query that takes those
        /// two values instead. The returned list carries a flag that is false if any row failed its
        /// checksum check.
        /// </summary>
        private DatabaseResultList<IAnalogChannelReport> SelectAnalogChannelReports(IChannel analogChannel,
            long configurationId, IPeriod period, AnalysisType kind, bool isKindAvailable, bool isStopTimeSelection,
            long? reportStopId = null, int? maxResults = null)
        {
            // The connection wrapper is disposed however the method leaves, including the return
            // inside the try and any exception.
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    // Failures while opening or beginning the transaction are handled only by the
                    // outer catch blocks, which wrap them without a rollback because no
                    // transaction exists yet.
                    NpgsqlConnection dbConnection = connection.Open();
                    using (NpgsqlTransaction transaction =
                        dbConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = dbConnection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // Both optional values are required for this branch. If only one
                                // is given, the call falls through to the period-based queries. In
                                // this branch, kind and period are not sent as parameters.
                                if (reportStopId.HasValue && maxResults.HasValue)
                                {
                                    command.CommandText =
                                        Properties.PGResources.Sql_SelectAnalogChannelReportBatchWithoutKindByStopId;
                                    command.Parameters.AddWithValue("@analogChannelRef", analogChannel.DatabaseId);
                                    command.Parameters.AddWithValue("@configurationRef", configurationId);
                                    command.Parameters.AddWithValue("@id", reportStopId.Value);
                                    command.Parameters.AddWithValue("@maxResults", maxResults.Value);
                                }
                                else
                                {
                                    // Stop-time selection takes precedence over isKindAvailable
                                    // and sends @kind regardless of it.
                                    if (isStopTimeSelection)
                                    {
                                        command.CommandText =
                                            Properties.PGResources.
                                                Sql_SelectAnalogChannelReportBatchWithKindByStopTime;
                                        command.Parameters.AddWithValue("@kind", (byte)kind);
                                    }
                                    else if (isKindAvailable)
                                    {
                                        // With a kind, an external analysis type uses the batch
                                        // query and any other type uses the plain with-kind query.
                                        // In both cases @kind is sent as a byte.
                                        if (AnalyisTypeCheck.IsExternal(kind))
                                        {
                                            command.CommandText =
                                                Properties.PGResources.Sql_SelectAnalogChannelReportBatchWithKind;
                                        }
                                        else
                                        {
                                            command.CommandText =
                                                Properties.PGResources.Sql_SelectAnalogChannelReportWithKind;            
                                        }                                    
                                        
                                        command.Parameters.AddWithValue("@kind", (byte)kind);
                                    }
                                    else
                                    {
                                        command.CommandText =
                                            Properties.PGResources.Sql_SelectAnalogChannelReportBatchWithoutKind;
                                    }

                                    // Every period-based branch shares these four parameters, so
                                    // any query text chosen above must use these names.
                                    command.Parameters.AddWithValue("@analogChannelRef", analogChannel.DatabaseId);
                                    command.Parameters.AddWithValue("@configurationRef", configurationId);
                                    command.Parameters.AddWithValue("@startTime", period.StartTime);
                                    command.Parameters.AddWithValue("@stopTime", period.StopTime);
                                }

                                DataSet dbSet = new DataSet();
                                // The invariant locale keeps the DataSet's culture-dependent
                                // comparisons and conversions independent of the machine's
                                // settings.
                                dbSet.Locale = CultureInfo.InvariantCulture;
                                using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                                {
                                    dataAdapter.Fill(dbSet);
                                }

                                // The transaction is committed as soon as the data is read, before
                                // mapping. Mapping errors such as a failed cast happen after the
                                // commit and are not caught by the Npgsql or
                                // InvalidOperationException handlers, so they reach the caller
                                // unwrapped.
                                transaction.Commit();

                                // If the adapter produced no table, control leaves the using
                                // blocks and the method returns an empty list marked valid. A
                                // table with no rows gives the same empty, valid result through
                                // the loop.
                                if (dbSet.Tables.Count > 0)
                                {
                                    List<IAnalogChannelReport> reports = new List<IAnalogChannelReport>();
                                    // Starts true and can only turn false. One bad row makes the
                                    // whole list invalid while that row is still returned.
                                    bool valid = true;
                                    foreach (DataRow row in dbSet.Tables[0].Rows)
                                    {
                                        AnalogChannelReport report = new AnalogChannelReport();
                                        report.DatabaseId = (long)row["id"];
                                        report.Channel = analogChannel;
                                        report.StartTime = (DateTime)row["startTime"];
                                        // Offsets are stored as tick counts, so a value of
                                        // 36000000000 becomes a TimeSpan of one hour. The cast to
                                        // long requires the column to arrive as a 64-bit integer.
                                        report.StartTimeOffset = new TimeSpan((long)row["startTimeOffset"]);
                                        report.StopTime = (DateTime)row["stopTime"];
                                        report.StopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]);
                                        // kind is unboxed directly as int, so its column must
                                        // arrive as a 32-bit integer. The enum columns below go
                                        // through Convert.ToByte, which accepts any numeric value
                                        // from 0 to 255 and throws OverflowException outside that
                                        // range.
                                        report.AnalysisKind = (AnalysisType)Enum.ToObject(typeof (AnalysisType), (int)row["kind"]);
                                        report.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof (DataIntegrityType), Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture));
                                        // Min, max and average are stored as integers and turned
                                        // back into floats with DatabaseHelper.IntToFloat. The
                                        // counters come from 64-bit columns through LongToDouble.
                                        report.Min = DatabaseHelper.IntToFloat((int) row["minValue"]);
                                        report.MinTimestamp = (DateTime) row["minTimestamp"];
                                        report.MinTimestampOffset = new TimeSpan((long) row["minTimestampOffset"]);
                                        report.Max =DatabaseHelper.IntToFloat((int) row["maxValue"]);
                                        report.MaxTimestamp = (DateTime) row["maxTimestamp"];
                                        report.MaxTimestampOffset = new TimeSpan((long) row["maxTimestampOffset"]);
                                        report.Average = DatabaseHelper.IntToFloat((int) row["averageValue"]);
                                        report.ValueState = (StateType)Enum.ToObject(typeof (StateType), Convert.ToByte(row["valueState"], CultureInfo.InvariantCulture));
                                        report.ValueLimit = (LimitType)Enum.ToObject(typeof (LimitType), Convert.ToByte(row["valueLimit"], CultureInfo.InvariantCulture));
                                        report.ValueMode = (CounterType)Enum.ToObject(typeof (CounterType), Convert.ToByte(row["valueMode"], CultureInfo.InvariantCulture));
                                        report.Counter = DatabaseHelper.LongToDouble((long) row["counterValue"]);
                                        report.TotalCounter = DatabaseHelper.LongToDouble((long) row["totalCounterValue"]);
                                        report.CounterState = (StateType)Enum.ToObject(typeof (StateType), Convert.ToByte(row["counterState"], CultureInfo.InvariantCulture));
                                        report.CounterLimit = (LimitType)Enum.ToObject(typeof (LimitType), Convert.ToByte(row["counterLimit"], CultureInfo.InvariantCulture));
                                        report.CounterMode = (CounterType)Enum.ToObject(typeof (CounterType), Convert.ToByte(row["counterMode"], CultureInfo.InvariantCulture));
                                        report.Precision = Convert.ToByte(row["precision"], CultureInfo.InvariantCulture);
                                        // duration is converted with Convert.ToInt64 into ticks,
                                        // so its column may be any numeric type Convert accepts,
                                        // unlike the offsets above.
                                        report.TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture));

                                        AnalogChannelReport analogReport = report;
                                        // The flags byte is read here only to set
                                        // IsAdditionalHour.
                                        byte dbFlags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                        analogReport.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(dbFlags);

                                        // Batch details are read when no kind was given or the
                                        // kind is external, on the stop-id path as well, since the
                                        // check uses the arguments as passed. A null batchState
                                        // leaves BatchInformation unset.
                                        if (!isKindAvailable || AnalyisTypeCheck.IsExternal(kind))
                                        {
                                            if (!row.IsNull("batchState"))
                                            {
                                                analogReport.BatchInformation = new AnalogChannelReportBatch()
                                                    {
                                                        BatchName = (string) row["name"],
                                                        BatchNumber =
                                                            Convert.ToUInt32(row["batchNumber"],
                                                                CultureInfo.InvariantCulture),
                                                        Status =
                                                            (ReportBatchStates) Enum.ToObject(typeof (ReportBatchStates),
                                                                Convert.ToByte(row["batchState"], CultureInfo.InvariantCulture))
                                                    };
                                            }
                                        }

                                        // crc is the checksum stored with the row. The comparison
                                        // value is calculated only after every field, the batch
                                        // details and the additional-hour flag are set.
                                        int dbChecksum = (int)row["crc"];
                                        int checksum = Checksum.CalculateChecksum(analogReport);
                                        // A row already flagged ChecksumInvalid in the database
                                        // counts as invalid even when both checksums match.
                                        if (dbChecksum != checksum || analogReport.DataIntegrity.IsChecksumInvalid())
                                        {
                                            analogReport.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                            valid = false;
                                        }

                                        reports.Add(analogReport);
                                    }

                                    return new DatabaseResultList<IAnalogChannelReport>(reports, valid);
                                }
                            }
                            catch (NpgsqlException ex)
                            {
                                // Rolls back only on Npgsql failures inside this inner block, such
                                // as running the query, and then wraps the error with the resource
                                // message.
                                transaction.Rollback();
                                throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
                            }

                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    // Reached by Npgsql errors raised outside the inner try, for example while
                    // opening the connection or beginning the transaction.
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException from anywhere inside the outer try is wrapped the
                    // same way, without a rollback call.
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
                }
            }

            // Reached only when the DataSet held no table; the empty list is reported as valid.
            return new DatabaseResultList<IAnalogChannelReport>(new List<IAnalogChannelReport>(), true);
        }

        /// <summary>
        /// Digital counterpart of SelectAnalogChannelReports with the same query choice and error
        /// handling. It maps only counter fields, has no separate external-kind query and reads no
        /// batch details.
        /// </summary>
        private DatabaseResultList<IDigitalChannelReport> SelectDigitalChannelReports(IChannel digitalChannel, 
            long configurationId, IPeriod period, AnalysisType kind, bool isKindAvailable, bool isStopTimeSelection,
            long? reportStopId = null, int? maxResults = null)
        {
            // As in the analog method, disposal of the connection wrapper covers the early return
            // and every exception path.
            using (DatabaseConnection<NpgsqlConnection> connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection dbConnection = connection.Open();
                    using (NpgsqlTransaction transaction =
                        dbConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = dbConnection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                // Both values are again required; with only one, the period-based
                                // queries are used.
                                if (reportStopId.HasValue && maxResults.HasValue)
                                {
                                    command.CommandText =
                                        Properties.PGResources.Sql_SelectDigitalChannelReportBatchWithoutKindByStopId;
                                    command.Parameters.AddWithValue("@digitalChannelRef", digitalChannel.DatabaseId);
                                    command.Parameters.AddWithValue("@configurationRef", configurationId);
                                    // reportStopId is passed as the nullable itself. Because
                                    // HasValue was checked, boxing yields the plain long, so the
                                    // parameter gets the same value as in the analog method.
                                    command.Parameters.AddWithValue("@id", reportStopId);
                                    command.Parameters.AddWithValue("@maxResults", maxResults.Value);
                                }
                                else
                                {
                                    // Stop-time selection sends @kind regardless of
                                    // isKindAvailable, as in the analog query choice.
                                    if (isStopTimeSelection)
                                    {
                                        command.CommandText =
                                            Properties.PGResources.
                                                Sql_SelectDigitalChannelReportWithKindByStopTime;
                                        command.Parameters.AddWithValue("@kind", (byte)kind);
                                    }
                                    else if (isKindAvailable)
                                    {
                                        // Unlike the analog path, every kind goes to one with-kind
                                        // query, with no branch for external kinds.
                                        command.CommandText =
                                            Properties.PGResources.Sql_SelectDigitalChannelReportWithKind;
                                        command.Parameters.AddWithValue("@kind", (byte)kind);
                                    }
                                    else
                                    {
                                        command.CommandText =
                                            Properties.PGResources.Sql_SelectDigitalChannelReport;
                                    }

                                    // The four shared parameters are added for every period-based
                                    // branch, so the chosen query text must use these names.
                                    command.Parameters.AddWithValue("@digitalChannelRef", digitalChannel.DatabaseId);
                                    command.Parameters.AddWithValue("@configurationRef", configurationId);
                                    command.Parameters.AddWithValue("@startTime", period.StartTime);
                                    command.Parameters.AddWithValue("@stopTime", period.StopTime);
                                }

                                DataSet dbSet = new DataSet();
                                dbSet.Locale = CultureInfo.InvariantCulture;
                                using (NpgsqlDataAdapter dataAdapter = new NpgsqlDataAdapter(command))
                                {
                                    dataAdapter.Fill(dbSet);
                                }

                                // Committed before mapping, so cast errors in the loop below are
                                // not rolled back or wrapped.
                                transaction.Commit();

                                // No table leads to the empty, valid result at the end of the
                                // method.
                                if (dbSet.Tables.Count > 0)
                                {
                                    List<IDigitalChannelReport> reports = new List<IDigitalChannelReport>();
                                    // One failed row clears this flag for the whole list while the
                                    // row is still returned.
                                    bool valid = true;
                                    foreach (DataRow row in dbSet.Tables[0].Rows)
                                    {
                                        DigitalChannelReport report = new DigitalChannelReport();
                                        report.DatabaseId = (long)row["id"];
                                        report.Channel = digitalChannel;
                                        report.StartTime = (DateTime)row["startTime"];
                                        report.StartTimeOffset = new TimeSpan((long)row["startTimeOffset"]);
                                        report.StopTime = (DateTime)row["stopTime"];
                                        report.StopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]);
                                        // kind must arrive as a 32-bit integer for the direct
                                        // unbox, while the other enum columns accept any numeric
                                        // value from 0 to 255 through Convert.ToByte.
                                        report.AnalysisKind = (AnalysisType)Enum.ToObject(typeof (AnalysisType), (int)row["kind"]);
                                        report.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof (DataIntegrityType), Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture));
                                        // Only counter fields are mapped for digital reports;
                                        // there are no min, max, average or value-state columns
                                        // here.
                                        report.Counter = DatabaseHelper.LongToDouble((long) row["counterValue"]);
                                        report.TotalCounter = DatabaseHelper.LongToDouble((long) row["totalCounterValue"]);
                                        report.Precision = Convert.ToByte(row["precision"], CultureInfo.InvariantCulture);
                                        report.CounterState = (StateType)Enum.ToObject(typeof (StateType), Convert.ToByte(row["counterState"], CultureInfo.InvariantCulture));
                                        report.CounterLimit = (LimitType)Enum.ToObject(typeof (LimitType), Convert.ToByte(row["counterLimit"], CultureInfo.InvariantCulture));
                                        report.CounterMode = (CounterType)Enum.ToObject(typeof (CounterType), Convert.ToByte(row["counterMode"], CultureInfo.InvariantCulture));
                                        // duration becomes a TimeSpan in ticks through
                                        // Convert.ToInt64.
                                        report.TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture));

                                        DigitalChannelReport digitalReport = report;
                                        byte dbFlags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                        // The flags byte is read only for IsAdditionalHour.
                                        digitalReport.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(dbFlags);

                                        // The stored crc is compared with a checksum calculated
                                        // after all fields are set. Either a mismatch or an
                                        // integrity value already marked ChecksumInvalid flags the
                                        // report.
                                        int dbChecksum = (int)row["crc"];
                                        int checksum = Checksum.CalculateChecksum(digitalReport);
                                        if (dbChecksum != checksum || digitalReport.DataIntegrity.IsChecksumInvalid())
                                        {
                                            digitalReport.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                            valid = false;
                                        }

                                        reports.Add(digitalReport);
                                    }

                                    return new DatabaseResultList<IDigitalChannelReport>(reports, valid);
                                }
                            }
                            catch (NpgsqlException ex)
                            {
                                // Only Npgsql errors from this inner block trigger the rollback
                                // before being wrapped.
                                transaction.Rollback();
                                throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
                            }

                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    // Covers Npgsql failures from opening the connection or beginning the
                    // transaction.
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException from anywhere inside the outer try is wrapped
                    // without a rollback call.
                    throw new DatabaseException(Properties.PGResources.Txt_DatabaseError, ex);
                }
            }

            // Reached only when the DataSet held no table; the empty list counts as valid.
            return new DatabaseResultList<IDigitalChannelReport>(new List<IDigitalChannelReport>(), true);
        }
    }
}
