/*
 * Writes the child records of a calibration logbook and reads analog channel reports back into
 * report objects. The insert path reuses one command that the caller supplies, making one
 * procedure call per event, reference, data set, standard addition and sample, and numbering each
 * kind from 1. The read path opens its own connection from _factory and chooses one of several
 * resource SQL texts from the stop id, stop time and kind arguments. It fills a DataSet inside a
 * read-committed transaction and maps each row to a report. Each report is checked against its
 * stored checksum, and SqlClient failures are wrapped in DatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using SqlProperties = Jalvirio.Fdm.Database.SqlServerAdapter.Properties;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    internal partial class SqlServerMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Sends every part of the logbook to the database as separate procedure calls under
        /// logbookRef, in a fixed order: events, references, data sets, standard additions,
        /// samples. The command text is set to a bare procedure name, so the caller must already
        /// have given the command its connection, any transaction, and a command type that runs
        /// these names as procedures. Nothing is caught here, so the first failing call stops the
        /// rest and its exception reaches the caller.
        /// </summary>
        private static void InsertCalibrationLogbook(ICalibrationLogbook calibrationLogbook, SqlCommand command,
                                                    long logbookRef, LogbookDatabaseWrapper wrapper)
        {
            // One counter is reused for all five lists and reset to 0 before each one, so each
            // kind is numbered on its own from 1. For example, three events become 1, 2, 3, and
            // the first reference again gets 1.
            int calibrationSetNumber = 0;
            // Add calibration events
            foreach (ICalResultBlock calibrationEvent in calibrationLogbook.CalibrationEvents)
            {
                calibrationSetNumber++;
                command.CommandText = "insertCalibrationEvent";
                // The same command object serves every call, so the previous item's parameters
                // must be removed first. Otherwise the old parameters would still be attached and
                // the names would be sent twice.
                command.Parameters.Clear();
                command.Parameters.Add(new SqlParameter("logbookRef", SqlDbType.BigInt) { Value = logbookRef });
                command.Parameters.Add(new SqlParameter("eventNumber", SqlDbType.SmallInt) { Value = calibrationSetNumber });
                command.Parameters.Add(new SqlParameter("eventDescription", SqlDbType.NVarChar) { Value = calibrationEvent.Description });
                command.Parameters.Add(new SqlParameter("eventResult", SqlDbType.Float) { Value = calibrationEvent.Result });
                command.Parameters.Add(new SqlParameter("resultUnit", SqlDbType.SmallInt) { Value = calibrationEvent.ResultUnit });
                command.Parameters.Add(new SqlParameter("guiUnit", SqlDbType.SmallInt) { Value = calibrationEvent.GuiUnit });
                command.Parameters.Add(new SqlParameter("guiPrecision", SqlDbType.TinyInt) { Value = calibrationEvent.GuiPrecision });
                // Events and references take their integrity and checksum from the wrapper, so
                // every row in these two lists shares the same pair. The three serialized lists
                // below compute their checksum per item instead.
                command.Parameters.Add(new SqlParameter("dataIntegrity", SqlDbType.TinyInt) { Value = wrapper.DataIntegrity });
                command.Parameters.Add(new SqlParameter("checksum", SqlDbType.Int) { Value = wrapper.Checksum });
                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.Int) { Direction = ParameterDirection.Output });
                // One round trip per event. An empty list issues no call at all.
                command.ExecuteNonQuery();
            }

            // Add references
            calibrationSetNumber = 0;
            // References go to their own procedure with every value, unit and display setting as a
            // separate column, rather than as a serialized blob.
            foreach (ICalReferenceBlock calibrationReference in calibrationLogbook.References)
            {
                calibrationSetNumber++;
                command.CommandText = "insertCalibrationReference";
                command.Parameters.Clear();
                command.Parameters.Add(new SqlParameter("logbookRef", SqlDbType.BigInt) { Value = logbookRef });
                command.Parameters.Add(new SqlParameter("calibrationNumber", SqlDbType.SmallInt) { Value = calibrationSetNumber });
                command.Parameters.Add(new SqlParameter("calibrationValidity", SqlDbType.SmallInt) { Value = calibrationReference.Validity });
                command.Parameters.Add(new SqlParameter("nominalValue", SqlDbType.Float) { Value = calibrationReference.NominalValue });
                command.Parameters.Add(new SqlParameter("nominalUnit", SqlDbType.SmallInt) { Value = calibrationReference.NominalUnit });
                command.Parameters.Add(new SqlParameter("nominalGuiUnit", SqlDbType.SmallInt) { Value = calibrationReference.NominalGuiUnit });
                command.Parameters.Add(new SqlParameter("nominalGuiPrecision", SqlDbType.SmallInt) { Value = calibrationReference.NominalGuiPrecision });
                command.Parameters.Add(new SqlParameter("rawValue", SqlDbType.Float) { Value = calibrationReference.RawValue });
                command.Parameters.Add(new SqlParameter("rawUnit", SqlDbType.SmallInt) { Value = calibrationReference.RawUnit });
                command.Parameters.Add(new SqlParameter("rawGuiUnit", SqlDbType.SmallInt) { Value = calibrationReference.RawGuiUnit });
                command.Parameters.Add(new SqlParameter("rawGuiPrecision", SqlDbType.SmallInt) { Value = calibrationReference.RawGuiPrecision });
                command.Parameters.Add(new SqlParameter("instantaneousValue", SqlDbType.Float) { Value = calibrationReference.InstantaneousValue });
                command.Parameters.Add(new SqlParameter("instantaneousUnit", SqlDbType.SmallInt) { Value = calibrationReference.InstantaneousUnit });
                command.Parameters.Add(new SqlParameter("instantaneousGuiUnit", SqlDbType.SmallInt) { Value = calibrationReference.InstantaneousGuiUnit });
                command.Parameters.Add(new SqlParameter("instantaneousGuiPrecision", SqlDbType.SmallInt) { Value = calibrationReference.InstantaneousGuiPrecision });
                command.Parameters.Add(new SqlParameter("temperatureValue", SqlDbType.Float) { Value = calibrationReference.Temperature });
                command.Parameters.Add(new SqlParameter("temperatureUnit", SqlDbType.SmallInt) { Value = calibrationReference.TemperatureUnit });
                command.Parameters.Add(new SqlParameter("temperatureGuiUnit", SqlDbType.SmallInt) { Value = calibrationReference.TemperatureGuiUnit });
                command.Parameters.Add(new SqlParameter("temperatureGuiPrecision", SqlDbType.SmallInt) { Value = calibrationReference.TemperatureGuiPrecision });
                // The procedure parameter is named setupTime but receives the block's SettingTime.
                command.Parameters.Add(new SqlParameter("setupTime", SqlDbType.Float) { Value = calibrationReference.SettingTime });
                command.Parameters.Add(new SqlParameter("dataIntegrity", SqlDbType.TinyInt) { Value = wrapper.DataIntegrity });
                command.Parameters.Add(new SqlParameter("checksum", SqlDbType.Int) { Value = wrapper.Checksum });
                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.Int) { Direction = ParameterDirection.Output });
                command.ExecuteNonQuery();
            }

            // The counter restarts, so data set numbers again begin at 1, independent of how many
            // references there were.
            calibrationSetNumber = 0;
            // Add calibration datasets
            foreach (ICalDataSetBlock calibrationDataSet in calibrationLogbook.DataSets)
            {
                calibrationSetNumber++;
                byte[] dataSerialized;

                // BinaryFormatter writes the whole object graph of the block into the stream. If a
                // type in that graph is not marked serializable, it throws a
                // SerializationException, which propagates to the caller.
                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream stream = new MemoryStream())
                {
                    formatter.Serialize(stream, calibrationDataSet);
                    // ToArray copies the written bytes out before the using block disposes the
                    // stream.
                    dataSerialized = stream.ToArray();
                }

                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new SqlParameter("logbookRef", SqlDbType.BigInt) { Value = logbookRef });
                command.Parameters.Add(new SqlParameter("calibrationNumber", SqlDbType.SmallInt) { Value = calibrationSetNumber });
                // Data sets, standard additions and samples all go through insertCalibrationData
                // with numbering that restarts at 1. Among the rows this method writes, only this
                // type code (1 here, 2 and 3 below) separates data set 1 from addition 1 or sample
                // 1.
                command.Parameters.Add(new SqlParameter("resultType", SqlDbType.SmallInt) { Value = 1 });
                command.Parameters.Add(new SqlParameter("calibrationData", SqlDbType.VarBinary) { Value = dataSerialized });
                // Here dataIntegrity is sent as SmallInt, whereas the event and reference inserts
                // send it as TinyInt. The wrapper value is the same in both cases.
                command.Parameters.Add(new SqlParameter("dataIntegrity", SqlDbType.SmallInt) { Value = wrapper.DataIntegrity });
                // The checksum is computed from this data set object itself, not taken from the
                // wrapper. It therefore differs from row to row.
                command.Parameters.Add(new SqlParameter("checksum", SqlDbType.Int) { Value = Checksum.CalculateChecksum(calibrationDataSet) });
                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.Int) { Direction = ParameterDirection.Output });
                command.ExecuteNonQuery();
            }

            // Standard additions are handled exactly like data sets, except for the type code 2
            // and their own numbering from 1.
            calibrationSetNumber = 0;
            // Add addition values
            foreach (ICalStandardAdditionBlock standardAddition in calibrationLogbook.StandardAdditions)
            {
                calibrationSetNumber++;
                byte[] dataSerialized;

                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream stream = new MemoryStream())
                {
                    formatter.Serialize(stream, standardAddition);
                    dataSerialized = stream.ToArray();
                }

                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new SqlParameter("logbookRef", SqlDbType.BigInt) { Value = logbookRef });
                command.Parameters.Add(new SqlParameter("calibrationNumber", SqlDbType.SmallInt) { Value = calibrationSetNumber });
                command.Parameters.Add(new SqlParameter("resultType", SqlDbType.SmallInt) { Value = 2 });
                command.Parameters.Add(new SqlParameter("calibrationData", SqlDbType.VarBinary) { Value = dataSerialized });
                command.Parameters.Add(new SqlParameter("dataIntegrity", SqlDbType.SmallInt) { Value = wrapper.DataIntegrity });
                // The checksum is computed over the addition block that was just serialized.
                command.Parameters.Add(new SqlParameter("checksum", SqlDbType.Int) { Value = Checksum.CalculateChecksum(standardAddition) });
                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.Int) { Direction = ParameterDirection.Output });
                command.ExecuteNonQuery();
            }

            // Samples follow the same pattern with type code 3. They are the last rows written for
            // the logbook.
            calibrationSetNumber = 0;
            // Add calibration samples
            foreach (ICalSampleBlock sample in calibrationLogbook.Samples)
            {
                calibrationSetNumber++;
                byte[] dataSerialized;

                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream stream = new MemoryStream())
                {
                    formatter.Serialize(stream, sample);
                    dataSerialized = stream.ToArray();
                }

                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new SqlParameter("logbookRef", SqlDbType.BigInt) { Value = logbookRef });
                command.Parameters.Add(new SqlParameter("calibrationNumber", SqlDbType.SmallInt) { Value = calibrationSetNumber });
                command.Parameters.Add(new SqlParameter("resultType", SqlDbType.SmallInt) { Value = 3 });
                command.Parameters.Add(new SqlParameter("calibrationData", SqlDbType.VarBinary) { Value = dataSerialized });
                command.Parameters.Add(new SqlParameter("dataIntegrity", SqlDbType.SmallInt) { Value = wrapper.DataIntegrity });
                command.Parameters.Add(new SqlParameter("checksum", SqlDbType.Int) { Value = Checksum.CalculateChecksum(sample) });
                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.Int) { Direction = ParameterDirection.Output });
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the analog reports that match the arguments, plus one flag that is false if any
        /// row failed its checksum. All rows are returned even when some are damaged. If the query
        /// yields no result table, an empty list with the flag true is returned.
        /// </summary>
        private DatabaseResultList<IAnalogChannelReport> SelectAnalogChannelReports(IChannel analogChannel, long configurationId,
                                                                                    IPeriod period, AnalysisType kind,
                                                                                    bool isKindAvailable, bool isStopTimeSelected,
                                                                                    long? reportStopId, int? maxResults)
        {
            SqlConnection connection;
            // The using block disposes the connection wrapper on every exit path, including the
            // DatabaseException throws below.
            using (DatabaseConnection<SqlConnection> databaseConnecttion = _factory.Create(true))
            {
                try
                {
                    connection = databaseConnecttion.Open();

                    // The read runs inside a read-committed transaction, which is committed once
                    // the rows have been loaded.
                    using (SqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (SqlCommand command = connection.CreateCommand())
                        {
                            // SqlClient requires a command to be enlisted in the connection's
                            // pending local transaction. Without this line, executing it would
                            // throw InvalidOperationException.
                            command.Transaction = transaction;

                            try
                            {
                                // A stop id together with a result limit takes priority over every
                                // other argument. This path sends no kind and no period. For
                                // example, stopId 500 with maxResults 100 uses only the channel,
                                // configuration, id and limit, even when isStopTimeSelected is
                                // true.
                                if (reportStopId.HasValue && maxResults.HasValue)
                                {
                                    command.CommandText = SqlProperties.MSResources.Sql_SelectAnalogChannelReportBatchWithoutKindByStopId;
                                    command.Parameters.AddWithValue("@analogChannelRef", analogChannel.DatabaseId);
                                    command.Parameters.AddWithValue("@configurationRef", configurationId);
                                    command.Parameters.AddWithValue("@id", reportStopId.Value);
                                    command.Parameters.AddWithValue("@maxResults", maxResults.Value);
                                }
                                else
                                {
                                    // Selecting by stop time always sends @kind, whatever
                                    // isKindAvailable says.
                                    if (isStopTimeSelected)
                                    {
                                        command.CommandText = SqlProperties.MSResources.Sql_SelectAnalogChannelReportBatchWithKindByStopTime;
                                        command.Parameters.AddWithValue("@kind", (byte)kind);
                                    }
                                    else if (isKindAvailable)
                                    {
                                        // External kinds use the batch variant of the kind query.
                                        // All other kinds use the plain variant, which carries no
                                        // batch columns.
                                        if (AnalyisTypeCheck.IsExternal(kind))
                                        {
                                            command.CommandText = SqlProperties.MSResources.Sql_SelectAnalogChannelReportBatchWithKind;
                                        }
                                        else
                                        {
                                            command.CommandText = SqlProperties.MSResources.Sql_SelectAnalogChannelReportWithKind;
                                        }
                                        command.Parameters.AddWithValue("@kind", (byte)kind);
                                    }
                                    else
                                    {
                                        // Without a kind the batch query is used and @kind is not
                                        // added.
                                        command.CommandText = SqlProperties.MSResources.Sql_SelectAnalogChannelReportBatchWithoutKind;
                                    }

                                    // All three period-based branches share these four parameters.
                                    // Only the stop id branch above replaces them.
                                    command.Parameters.AddWithValue("@analogChannelRef", analogChannel.DatabaseId);
                                    command.Parameters.AddWithValue("@configurationRef", configurationId);
                                    command.Parameters.AddWithValue("@startTime", period.StartTime);
                                    command.Parameters.AddWithValue("@stopTime", period.StopTime);
                                }

                                // The invariant locale keeps the DataSet's comparisons and
                                // formatting independent of the current thread culture.
                                using (DataSet data = new DataSet { Locale = CultureInfo.InvariantCulture })
                                {
                                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                                    {
                                        // Fill loads every matching row into memory before any
                                        // mapping starts.
                                        adapter.Fill(data);
                                    }

                                    // The commit happens before the rows are mapped, so a cast
                                    // error during mapping happens after the transaction has
                                    // ended.
                                    transaction.Commit();

                                    // With no result table the code leaves the using blocks and
                                    // falls through to the empty result at the end of the method.
                                    if (data.Tables.Count > 0)
                                    {
                                        List<IAnalogChannelReport> reports = new List<IAnalogChannelReport>();
                                        // A single flag covers the whole list: one bad row makes
                                        // the entire result invalid, but the loop still returns
                                        // every row.
                                        bool isValid = true;
                                        foreach (DataRow row in data.Tables[0].Rows)
                                        {
                                            // The offsets and the duration are stored as tick
                                            // counts and rebuilt with the TimeSpan tick
                                            // constructor. The direct unboxing casts need exact
                                            // column types (bigint for long, tinyint for byte, int
                                            // for kind). A DBNull in any of these columns throws
                                            // InvalidCastException. That exception is neither a
                                            // SqlException nor an InvalidOperationException, so it
                                            // escapes unwrapped.
                                            AnalogChannelReport report = new AnalogChannelReport
                                                                             {
                                                                                 DatabaseId = (long)row["id"],
                                                                                 Channel = analogChannel,
                                                                                 StartTime = (DateTime)row["startTime"],
                                                                                 StartTimeOffset = new TimeSpan((long)row["startTimeOffset"]),
                                                                                 StopTime = (DateTime)row["stopTime"],
                                                                                 StopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]),
                                                                                 AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), (int)row["kind"]),
                                                                                 DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (byte)row["dataIntegrity"]),
                                                                                 Min = Convert.ToSingle(row["minValue"], CultureInfo.InvariantCulture),
                                                                                 MinTimestamp = (DateTime)row["minTimestamp"],
                                                                                 MinTimestampOffset = new TimeSpan((long)row["minTimestampOffset"]),
                                                                                 Max = Convert.ToSingle(row["maxValue"], CultureInfo.InvariantCulture),
                                                                                 MaxTimestamp = (DateTime)row["maxTimestamp"],
                                                                                 MaxTimestampOffset = new TimeSpan((long)row["maxTimestampOffset"]),
                                                                                 Average = Convert.ToSingle(row["averageValue"], CultureInfo.InvariantCulture),
                                                                                 ValueState = (StateType)Enum.ToObject(typeof(StateType), (byte)row["valueState"]),
                                                                                 ValueLimit = (LimitType)Enum.ToObject(typeof(LimitType), (byte)row["valueLimit"]),
                                                                                 ValueMode = (CounterType)Enum.ToObject(typeof(CounterType), (byte)row["valueMode"]),
                                                                                 Counter = (double)row["counterValue"],
                                                                                 TotalCounter = (double)row["totalCounterValue"],
                                                                                 CounterState = (StateType)Enum.ToObject(typeof(StateType), (byte)row["counterState"]),
                                                                                 CounterLimit = (LimitType)Enum.ToObject(typeof(LimitType), (byte)row["counterLimit"]),
                                                                                 CounterMode = (CounterType)Enum.ToObject(typeof(CounterType), (byte)row["counterMode"]),
                                                                                 Precision = (byte)row["precision"],
                                                                                 TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
                                                                             };

                                            // Extract flags from the database value
                                            byte flagData = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                            // The flags byte is decoded by the helper. Only the
                                            // additional-hour bit is taken from it here.
                                            report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flagData);

                                            // Batch information is read only when no kind was
                                            // given or the kind is external. For an internal kind,
                                            // batch columns are not touched even if the query
                                            // returned them.
                                            if (!isKindAvailable || AnalyisTypeCheck.IsExternal(kind))
                                            {
                                                // The column at ordinal 30 is checked by position,
                                                // not by name, so this depends on the column order
                                                // of the selected SQL text. When it is null, the
                                                // report keeps no batch information.
                                                if (!row.IsNull(30))
                                                {
                                                    AnalogChannelReportBatch batch = new AnalogChannelReportBatch
                                                                                         {
                                                                                             BatchName = (string)row["name"],
                                                                                             BatchNumber = Convert.ToUInt32(row["batchNumber"], CultureInfo.InvariantCulture),
                                                                                             Status = (ReportBatchStates)Enum.ToObject(typeof(ReportBatchStates), Convert.ToByte(row["batchState"], CultureInfo.InvariantCulture))
                                                                                         };
                                                    report.BatchInformation = batch;
                                                }
                                            }

                                            // Check report integrity by checksum
                                            int crcRead = (int)row["crc"];
                                            // The checksum is recomputed only after every field,
                                            // the flag and the batch are set. Any of these that
                                            // CalculateChecksum reads are therefore included in
                                            // the comparison.
                                            int crcCompare = Checksum.CalculateChecksum(report);
                                            // A report is marked damaged either when the stored
                                            // and recomputed checksums differ or when its stored
                                            // integrity already marks the checksum as invalid.
                                            if (crcRead != crcCompare || report.DataIntegrity.IsChecksumInvalid())
                                            {
                                                // The OR keeps the integrity bits already read from
                                                // the row and adds the damaged bit on top.
                                                report.DataIntegrity |= DataIntegrityType.DAMAGED_ERROR;
                                                isValid = false;
                                            }

                                            // Damaged reports are still added to the list, so
                                            // callers must inspect DataIntegrity or the list's
                                            // validity flag to detect them.
                                            reports.Add(report);
                                        }

                                        // Returns from inside the using blocks, which still
                                        // dispose the DataSet, command, transaction and connection
                                        // wrapper.
                                        return new DatabaseResultList<IAnalogChannelReport>(reports, isValid);
                                    }
                                }
                            }
                            catch (SqlException ex)
                            {
                                // Rolls back after a failed Fill or parameter setup. The error is
                                // then rethrown wrapped, so callers see only DatabaseException.
                                transaction.Rollback();
                                throw new DatabaseException(SqlProperties.MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // Catches failures from Open and BeginTransaction. SqlException is sealed, so
                    // the DatabaseException thrown above is not caught again here.
                    throw new DatabaseException(SqlProperties.MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // Covers InvalidOperationException from opening the connection, starting the
                    // transaction, or executing the command.
                    throw new DatabaseException(SqlProperties.MSResources.Txt_DatabaseError, ex);
                }
            }

            // Reached only when Fill produced no table. An empty list counts as valid.
            return new DatabaseResultList<IAnalogChannelReport>(new List<IAnalogChannelReport>(), true);
        }
    }
}
