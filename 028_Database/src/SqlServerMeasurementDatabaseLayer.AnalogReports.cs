/*
 * Reads and writes measurement report data in SQL Server: available report time ranges for a
 * channel, alarm and channel reports with paging, batches, and analog channel reports. Methods
 * that touch the database open their own connection from _factory and mostly run their statements
 * in one explicit transaction bound to the command. They commit on success, roll back on
 * SqlException, and wrap SQL and connection failures in DatabaseException. The GetReports methods
 * take a reportStopId and return an id that never falls below it, so callers can pass it back as
 * the next stop id. The store methods return a DatabaseIdInfo built from analysis references
 * produced while storing.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces;

#endregion

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    internal partial class SqlServerMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        #region public members

        /// <summary>
        /// Lists the report time ranges stored for one channel within maximumPeriod, choosing the
        /// analog or digital query by channel.IsAnalog. Each row becomes an ExtendedPeriod: start
        /// and stop come from the row, TimePeriod comes from the duration column, and
        /// IsAdditionalHour is decoded from the flags byte. Returns an empty list when the query
        /// yields no result table.
        /// </summary>
        public IList<IExtendedPeriod> GetAvailableTimeRangesByStopTime(long configurationId,
                                                                       IChannel channel,
                                                                       IPeriod maximumPeriod,
                                                                       AnalysisType analysisType)
        {
            // Both null checks run before any connection is opened, so bad arguments fail without
            // touching the database.
            if (channel == null) throw new ArgumentNullException("channel");
            if (maximumPeriod == null) throw new ArgumentNullException("maximumPeriod");

            // The connection wrapper is disposed on every exit path, including the return from
            // inside the row loop.
            using (var databaseConnection = _factory.Create(true))
            {
                try
                {
                    SqlConnection connection = databaseConnection.Open();
                    // ReadCommitted is enough because this method only reads.
                    using (SqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (SqlCommand cmd = connection.CreateCommand())
                    {
                        // SqlClient requires a command's Transaction to be set when its connection
                        // has a pending local transaction; without this the fill throws
                        // InvalidOperationException.
                        cmd.Transaction = transaction;
                        try
                        {
                            // The two branches differ only in the query text and the channel
                            // parameter name (@analogChannelRef or @digitalChannelRef); the other
                            // four parameters are the same. The channel must also implement
                            // IBusinessEntity, or the cast throws InvalidCastException, which none
                            // of the handlers here catch.
                            if (channel.IsAnalog)
                            {
                                cmd.CommandText =
                                    MSResources.Sql_SelectAnalogChannelReportAvailableTimeRanges2;
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("@configurationRef", configurationId);
                                cmd.Parameters.AddWithValue("@analogChannelRef", ((IBusinessEntity)channel).DatabaseId);
                                cmd.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
                                cmd.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
                                cmd.Parameters.AddWithValue("@analysisType", analysisType);
                            }
                            else
                            {
                                cmd.CommandText =
                                    MSResources.Sql_SelectDigitalChannelReportAvailableTimeRanges2;
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("@configurationRef", configurationId);
                                cmd.Parameters.AddWithValue("@digitalChannelRef", ((IBusinessEntity)channel).DatabaseId);
                                cmd.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
                                cmd.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
                                cmd.Parameters.AddWithValue("@analysisType", analysisType);
                            }

                            // The invariant culture keeps the DataSet's locale-sensitive
                            // operations independent of the machine's regional settings.
                            using (var table = new DataSet {Locale = CultureInfo.InvariantCulture})
                            {
                                using (var adapter = new SqlDataAdapter(cmd))
                                {
                                    adapter.Fill(table);
                                }
                                // The commit comes right after the fill: all rows are already in
                                // memory, so the transaction does not stay open while rows are
                                // converted.
                                transaction.Commit();
                                // If the query produced no table, control leaves the using blocks
                                // and reaches the empty-list return at the end of the method.
                                if (table.Tables.Count > 0)
                                {
                                    var returnVal = new List<IExtendedPeriod>();
                                    foreach (DataRow row in table.Tables[0].Rows)
                                    {
                                        // Create a IPeriod object
                                        var period = new Period((DateTime)row["startTime"],
                                                         (DateTime)row["stopTime"]);
                                        // duration is a tick count read from its own column rather
                                        // than computed from start and stop; for example,
                                        // 36000000000 ticks become a TimeSpan of one hour.
                                        var timeRange = new ExtendedPeriod(period)
                                        {
                                            TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
                                        };

                                        // Convert flag bit
                                        var flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);

                                        // The flags byte is the only source of IsAdditionalHour;
                                        // DatabaseHelper.IsAdditionalHour decodes it.
                                        timeRange.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);

                                        returnVal.Add(timeRange);
                                    }
                                    return returnVal;
                                }
                            }
                        }
                        catch (SqlException ex)
                        {
                            // RollBack the transaction on any SqlException
                            transaction.Rollback();
                            // Rollback runs before wrapping, so a failed fill leaves no open
                            // transaction; the original SqlException is kept as the inner
                            // exception.
                            throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // These outer handlers cover failures outside the inner try, such as opening
                    // the connection or beginning the transaction, and convert them to
                    // DatabaseException as well.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }
            return new List<IExtendedPeriod>();
        }


        /// <summary>
        /// Gets alarm reports and event reports
        /// </summary>
        public DatabaseResultListWithIdInfo<IReportBase> GetReports(long configDatabaseId, AnalysisType analysisType,
                                                                    long reportStopId, int maxResults)
        {
            // Only DatabaseId is set on this Configuration; no other configuration values are
            // loaded, unlike the channel overload below, which reads the full configuration first.
            var config = new Configuration { DatabaseId = configDatabaseId };
            var returnVal = new List<IReportBase>();
            DatabaseResultList<IAlarmReport> rawResults = GetAlarmReports(config, reportStopId,
                                                                                              maxResults);
            // Alarm reports are fetched for every analysis kind and filtered here, so returnVal
            // may hold fewer than maxResults items even when more matching reports exist.
            foreach (IAlarmReport report in rawResults.Results)
            {
                if (report.AnalysisKind == analysisType)
                    returnVal.Add(report);
            }
            // The next stop id comes from the last unfiltered result, not the last kept one, so
            // paging moves past reports dropped by the kind filter. Example: with reportStopId 100
            // and a last raw report for which ReadAnalysisRef returns 140, lastId becomes 140; a
            // value of 90 leaves it at 100.
            long lastId = reportStopId;
            if (rawResults.Results.Count > 0)
            {
                long id = ReadAnalysisRef(configDatabaseId, rawResults.Results[rawResults.Results.Count - 1]);
                if (lastId < id)
                    lastId = id;
            }
            return new DatabaseResultListWithIdInfo<IReportBase>(returnVal, rawResults.IsChecksumValid, lastId);
        }

        /// <summary>
        /// Loads the configuration for configDatabaseId on its own connection, then passes it with
        /// the channel and this layer to DatabaseHelper.GetReportsForChannel. If the id does not
        /// match exactly one configuration, the result is empty, carries the lookup's checksum
        /// flag, and leaves reportStopId unchanged.
        /// </summary>
        public DatabaseResultListWithIdInfo<IReportBase> GetReports(long configDatabaseId, AnalysisType analysisType,
            IChannel channel, long reportStopId, int maxResults)
        {
            // Get Configuration from current database connection so we have correct values in configuration
            IConfiguration config;

            // This connection is used only for the configuration lookup and is disposed before
            // reports are read, so no connection or transaction spans both steps.
            using (var factory = _factory.Create(true))
            {
                try
                {
                    SqlConnection connection = factory.Open();
                    using (SqlCommand cmd = connection.CreateCommand())
                    {
                        // No transaction is started here; the lookup runs on the bare connection.
                        DatabaseResultList<IConfiguration> result = SqlServerStructuralDatabaseLayerHelper.GetConfiguration(
                            configDatabaseId, cmd);
                        if (result.Results.Count != 1)
                            return new DatabaseResultListWithIdInfo<IReportBase>(new List<IReportBase>(), result.IsChecksumValid, reportStopId);

                        config = result.Results[0];
                    }
                }
                catch (SqlException ex)
                {
                    // Only SqlException is wrapped here; an InvalidOperationException from opening
                    // the connection propagates unchanged, unlike in the other methods.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }

            DatabaseResultList<IReportBase> rawResult =
                DatabaseHelper.GetReportsForChannel(this, config, channel, reportStopId, maxResults, analysisType);

            // Same stop-id rule as the other overload: the analysis reference of the last returned
            // report, never below reportStopId.
            long lastId = reportStopId;
            if (rawResult.Results.Count > 0)
            {
                long id = ReadAnalysisRef(configDatabaseId, rawResult.Results[rawResult.Results.Count - 1]);
                if (lastId < id)
                    lastId = id;
            }
            // The list from GetReportsForChannel is returned directly rather than copied into a
            // new list.
            return new DatabaseResultListWithIdInfo<IReportBase>(rawResult.Results, rawResult.IsChecksumValid, lastId);
        }

        /// <summary>
        /// Stores a batch unless a matching one exists, and in both cases writes the row's id back
        /// onto the batch object. The checksum is computed from the batch before any database work
        /// but is written only when a new row is inserted.
        /// </summary>
        public DatabaseIdInfo StoreIfNewBatch(long configurationId, long batchSettingsId, IBatch batch)
        {
            // Check input values
            if (batch == null) throw new ArgumentNullException("batch");

            // Create a checksum
            int crc = Checksum.CalculateChecksum(batch);

            // Get Database access
            using (var databaseConnection = _factory.Create(true))
            {
                try
                {
                    SqlConnection connection = databaseConnection.Open();
                    // Serializable isolation keeps the rows read by the existence check locked
                    // until commit, so a concurrent caller cannot insert the same batch between
                    // this select and the insert.
                    using (SqlTransaction transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                    using (SqlCommand cmd = connection.CreateCommand())
                    {
                        cmd.Transaction = transaction;

                        // GetAnalysisId resolves the analysis reference on the same command and
                        // transaction before the inner try. A SqlException from it therefore goes
                        // to the outer handler, and the transaction is rolled back when it is
                        // disposed.
                        long analysisRef = GetAnalysisId(configurationId, batch.StartTime, batch.StartTimeOffset,
                                                         batch.StopTime, batch.StopTimeOffset, batch.AnalysisKind,
                                                         batch.TimePeriod, batch.IsAdditionalHour, cmd);

                        try
                        {
                            // Check if a matching batch exists
                            cmd.CommandText = MSResources.Sql_SelectBatchId;
                            // These parameters are not cleared before the insert below, so the
                            // insert command carries these six along with the six it adds.
                            cmd.Parameters.AddWithValue("@analysisRef", analysisRef);
                            cmd.Parameters.AddWithValue("@batchSettingsRef", batchSettingsId);
                            cmd.Parameters.AddWithValue("@description", batch.Description);
                            cmd.Parameters.AddWithValue("@name", batch.Name);
                            cmd.Parameters.AddWithValue("@batchNumber", batch.BatchNumber);
                            cmd.Parameters.AddWithValue("@dataIntegrity", ((IBusinessEntity)batch).DataIntegrity);

                            using (var reportDataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
                            {
                                using (var reportDataAdapter = new SqlDataAdapter(cmd))
                                {
                                    reportDataAdapter.Fill(reportDataSet);
                                }

                                // Only the first matching row's id is taken. Flag, users and
                                // checksum are not part of the lookup, so a batch that differs
                                // only in those reuses the existing row.
                                if (reportDataSet.Tables.Count > 0 && reportDataSet.Tables[0].Rows.Count > 0)
                                {
                                    // Select existing attributes
                                    DataRow row = reportDataSet.Tables[0].Rows[0];
                                    ((IBusinessEntity)batch).DatabaseId = (long)row["id"];
                                }
                                else
                                {
                                    // Add new Batch
                                    cmd.CommandText = MSResources.Sql_InsertBatch;
                                    cmd.Parameters.AddWithValue("@statusFlag", batch.Flag);
                                    cmd.Parameters.AddWithValue("@startUserId", batch.StartUserId);
                                    cmd.Parameters.AddWithValue("@startUserName", batch.StartUserName);
                                    cmd.Parameters.AddWithValue("@stopUserId", batch.StopUserId);
                                    cmd.Parameters.AddWithValue("@stopUserName", batch.StopUserName);
                                    // The insert's scalar result arrives as a boxed decimal, so it
                                    // is unboxed as decimal and then narrowed to long; unboxing it
                                    // straight to long would throw InvalidCastException.
                                    cmd.Parameters.AddWithValue("@crc", crc);

                                    ((IBusinessEntity)batch).DatabaseId = (long)(decimal)cmd.ExecuteScalar();
                                }
                            }
                            // One commit covers both the lookup and a possible insert, so
                            // afterwards either the batch row exists or nothing was written.
                            transaction.Commit();
                        }
                        catch (SqlException ex)
                        {
                            // RollBack the transaction on any SqlException
                            transaction.Rollback();
                            throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                        }
                        // The pair is built from analysisRef alone, whether or not a new row was
                        // inserted. Example: analysisRef 42 gives (41, 42), the same firstId - 1
                        // form that StoreIfNewAnalogChannelReports returns.
                        return new DatabaseIdInfo(analysisRef - 1, analysisRef);
                    }
                }
                    // Fault handlers
                catch (SqlException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Paged form: forwards the caller's stop id and result limit unchanged.
        /// </summary>
        public DatabaseResultList<IBatch> GetBatches(long batchSettingsId, long reportStopId, int maxResults)
        {
            return GetBatchesInternal(batchSettingsId, reportStopId, maxResults);
        }

        /// <summary>
        /// Unpaged form: passes null for both reportStopId and maxResults.
        /// </summary>
        public DatabaseResultList<IBatch> GetBatches(long batchSettingsId)
        {
            return GetBatchesInternal(batchSettingsId, null, null);
        }

        /// <summary>
        /// Stores each report through the insertAnalogChannelReports2 stored procedure, and its
        /// batch information when present, all inside one serializable transaction. Either every
        /// report in the list is stored or none is. The returned DatabaseIdInfo spans the smallest
        /// and largest analysis references the procedure reported.
        /// </summary>
        public DatabaseIdInfo StoreIfNewAnalogChannelReports(long configurationId, IList<IAnalogChannelReport> analogChannelReports)
        {
            // firstId and lastId start at opposite extremes so the first report sets both.
            // Example: references 7, 5 and 9 give firstId 5 and lastId 9, and the result (4, 9).
            // An empty list leaves both untouched and yields (long.MaxValue - 1, -1).
            long lastId = -1;
            long firstId = long.MaxValue;

            // Check input value
            if (analogChannelReports == null)
                throw new ArgumentNullException("analogChannelReports");

            // Get Database access
            using (var factory = _factory.Create(true))
            {
                try
                {
                    SqlConnection connection = factory.Open();
                    using (SqlTransaction transaction =
                        connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        try
                        {
                            using (SqlCommand cmd = connection.CreateCommand())
                            {
                                cmd.Transaction = transaction;
                                // StoredProcedure makes CommandText a procedure name rather than
                                // SQL text, and it stays set for the batch procedure as well.
                                cmd.CommandType = CommandType.StoredProcedure;

                                // Each report's Min, Max and Average pass through ConvertFloat,
                                // and its counters through ConvertDouble. These are assigned back
                                // onto the caller's objects, so the caller sees the converted
                                // values. The checksum is taken afterwards, so it is computed over
                                // the values that are written.
                                foreach (IAnalogChannelReport analogChannelReport in analogChannelReports)
                                {
                                    // Validate the data
                                    analogChannelReport.Min = SqlServerConverter.ConvertFloat(analogChannelReport.Min);
                                    analogChannelReport.Max = SqlServerConverter.ConvertFloat(analogChannelReport.Max);
                                    analogChannelReport.Average = SqlServerConverter.ConvertFloat(analogChannelReport.Average);
                                    analogChannelReport.Counter = SqlServerConverter.ConvertDouble(analogChannelReport.Counter);
                                    analogChannelReport.TotalCounter = SqlServerConverter.ConvertDouble(analogChannelReport.TotalCounter);

                                    // Create a checksum
                                    int checksum = Checksum.CalculateChecksum(analogChannelReport);

                                    // Store Analog Channel report

                                    cmd.CommandText = "insertAnalogChannelReports2";
                                    // Parameters are cleared and rebuilt for each report because
                                    // the batch procedure below replaces them. Values are then set
                                    // by index, so the Add calls must keep this order for indexes
                                    // 0 to 28 to match.
                                    cmd.Parameters.Clear();
                                    cmd.Parameters.Add(new SqlParameter("@configurationRef", SqlDbType.BigInt));
                                    cmd.Parameters[0].Value = configurationId;
                                    cmd.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                                    cmd.Parameters[1].Value = analogChannelReport.StartTime;
                                    cmd.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                                    cmd.Parameters[2].Value = analogChannelReport.StopTime;
                                    cmd.Parameters.Add(new SqlParameter("@kind", SqlDbType.Int));
                                    // Enums are passed as their int or byte values to match the
                                    // declared SqlDbType of each parameter.
                                    cmd.Parameters[3].Value = (int)analogChannelReport.AnalysisKind;
                                    cmd.Parameters.Add(new SqlParameter("@analogChannelRef", SqlDbType.BigInt));
                                    cmd.Parameters[4].Value = ((IBusinessEntity)analogChannelReport.Channel).DatabaseId;
                                    cmd.Parameters.Add(new SqlParameter("@minValue", SqlDbType.Float));
                                    cmd.Parameters[5].Value = analogChannelReport.Min;
                                    cmd.Parameters.Add(new SqlParameter("@minTimestamp", SqlDbType.DateTime));
                                    cmd.Parameters[6].Value = analogChannelReport.MinTimestamp;
                                    cmd.Parameters.Add(new SqlParameter("@maxValue", SqlDbType.Float));
                                    cmd.Parameters[7].Value = analogChannelReport.Max;
                                    cmd.Parameters.Add(new SqlParameter("@maxTimestamp", SqlDbType.DateTime));
                                    cmd.Parameters[8].Value = analogChannelReport.MaxTimestamp;
                                    cmd.Parameters.Add(new SqlParameter("@averageValue", SqlDbType.Float));
                                    cmd.Parameters[9].Value = analogChannelReport.Average;
                                    cmd.Parameters.Add(new SqlParameter("@valueState", SqlDbType.TinyInt));
                                    cmd.Parameters[10].Value = (byte)analogChannelReport.ValueState;
                                    cmd.Parameters.Add(new SqlParameter("@valueLimit", SqlDbType.TinyInt));
                                    cmd.Parameters[11].Value = (byte)analogChannelReport.ValueLimit;
                                    cmd.Parameters.Add(new SqlParameter("@valueMode", SqlDbType.TinyInt));
                                    cmd.Parameters[12].Value = (byte)analogChannelReport.ValueMode;
                                    cmd.Parameters.Add(new SqlParameter("@counterValue", SqlDbType.Float));
                                    cmd.Parameters[13].Value = analogChannelReport.Counter;
                                    cmd.Parameters.Add(new SqlParameter("@totalCounterValue", SqlDbType.Float));
                                    cmd.Parameters[14].Value = analogChannelReport.TotalCounter;
                                    cmd.Parameters.Add(new SqlParameter("@precision", SqlDbType.TinyInt));
                                    cmd.Parameters[15].Value = analogChannelReport.Precision;
                                    cmd.Parameters.Add(new SqlParameter("@counterState", SqlDbType.TinyInt));
                                    cmd.Parameters[16].Value = (byte)analogChannelReport.CounterState;
                                    cmd.Parameters.Add(new SqlParameter("@counterLimit", SqlDbType.TinyInt));
                                    cmd.Parameters[17].Value = (byte)analogChannelReport.CounterLimit;
                                    cmd.Parameters.Add(new SqlParameter("@counterMode", SqlDbType.TinyInt));
                                    cmd.Parameters[18].Value = (byte)analogChannelReport.CounterMode;
                                    cmd.Parameters.Add(new SqlParameter("@dataIntegrity", SqlDbType.TinyInt));
                                    cmd.Parameters[19].Value = (byte)analogChannelReport.DataIntegrity;
                                    cmd.Parameters.Add(new SqlParameter("@crc", SqlDbType.Int));
                                    cmd.Parameters[20].Value = checksum;
                                    cmd.Parameters.Add(new SqlParameter("@duration", SqlDbType.BigInt));
                                    // Durations and offsets are stored as TimeSpan tick counts in
                                    // BigInt parameters.
                                    cmd.Parameters[21].Value = analogChannelReport.TimePeriod.Ticks;
                                    cmd.Parameters.Add(new SqlParameter("@flags", SqlDbType.TinyInt));
                                    // IsAdditionalHour is packed into the flags byte by
                                    // DatabaseHelper.ReportFlagsToByte.
                                    cmd.Parameters[22].Value = DatabaseHelper.ReportFlagsToByte(analogChannelReport.IsAdditionalHour);
                                    cmd.Parameters.Add(new SqlParameter("@startTimeOffset", SqlDbType.BigInt));
                                    cmd.Parameters[23].Value = analogChannelReport.StartTimeOffset.Ticks;
                                    cmd.Parameters.Add(new SqlParameter("@stopTimeOffset", SqlDbType.BigInt));
                                    cmd.Parameters[24].Value = analogChannelReport.StopTimeOffset.Ticks;
                                    cmd.Parameters.Add(new SqlParameter("@minTimestampOffset", SqlDbType.BigInt));
                                    cmd.Parameters[25].Value = analogChannelReport.MinTimestampOffset.Ticks;
                                    cmd.Parameters.Add(new SqlParameter("@maxTimestampOffset", SqlDbType.BigInt));
                                    cmd.Parameters[26].Value = analogChannelReport.MaxTimestampOffset.Ticks;
                                    cmd.Parameters.Add(new SqlParameter("@returnValue", SqlDbType.BigInt));
                                    // The last two parameters are outputs filled by the procedure.
                                    // Index 27 is read back below as the report id and index 28 as
                                    // the analysis reference.
                                    cmd.Parameters[27].Direction = ParameterDirection.Output;
                                    cmd.Parameters.Add(new SqlParameter("@analysisRef", SqlDbType.BigInt));
                                    cmd.Parameters[28].Direction = ParameterDirection.Output;

                                    cmd.ExecuteNonQuery();
                                    
                                    // Output values are available only after ExecuteNonQuery
                                    // returns. Convert.ToInt64 turns the object values into longs.
                                    long currentReportId = Convert.ToInt64(cmd.Parameters[27].Value, CultureInfo.InvariantCulture);
                                    long analysisRef = Convert.ToInt64(cmd.Parameters[28].Value, CultureInfo.InvariantCulture);
                                    if (lastId < analysisRef)
                                        lastId = analysisRef;
                                    if (analysisRef < firstId)
                                        firstId = analysisRef;

                                    if (analogChannelReport.BatchInformation != null)
                                    {
                                        // The batch record is tied to the report just inserted:
                                        // its DatabaseId is overwritten with the report id from
                                        // @returnValue and then passed as
                                        // @analogChannelReportsRef.
                                        analogChannelReport.BatchInformation.DatabaseId = currentReportId;

                                        cmd.CommandText =
                                            "insertAnalogChannelReportBatch";
                                        cmd.Parameters.Clear();
                                        cmd.Parameters.Add(new SqlParameter("@analogChannelReportsRef",
                                                                            SqlDbType.BigInt));
                                        cmd.Parameters[0].Value = analogChannelReport.BatchInformation.DatabaseId;
                                        cmd.Parameters.Add(new SqlParameter("@batchName", SqlDbType.VarChar));
                                        cmd.Parameters[1].Value = analogChannelReport.BatchInformation.BatchName;
                                        cmd.Parameters.Add(new SqlParameter("@batchNumber", SqlDbType.BigInt));
                                        cmd.Parameters[2].Value = analogChannelReport.BatchInformation.BatchNumber;
                                        cmd.Parameters.Add(new SqlParameter("@batchState", SqlDbType.SmallInt));
                                        cmd.Parameters[3].Value =
                                            (byte)analogChannelReport.BatchInformation.Status;
                                        cmd.Parameters.Add(new SqlParameter("@dataIntegrity",
                                                                            SqlDbType.SmallInt));
                                        cmd.Parameters[4].Value =
                                            (byte)analogChannelReport.BatchInformation.DataIntegrity;
                                        cmd.Parameters.Add(new SqlParameter("@checksum", SqlDbType.Int));
                                        // The batch information gets its own checksum, computed
                                        // after its DatabaseId has been assigned above.
                                        cmd.Parameters[5].Value =
                                            Checksum.CalculateChecksum(analogChannelReport.BatchInformation);

                                        cmd.ExecuteNonQuery();
                                    }
                                }
                                // A single commit after the loop means a SqlException on any
                                // report rolls back all report and batch rows stored earlier in
                                // the same call.
                                transaction.Commit();
                            }
                        }
                        catch (SqlException ex)
                        {
                            // RollBack the transaction on any SqlException
                            transaction.Rollback();
                            throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                        }
                    }
                }
                    // Fault handlers
                catch (SqlException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }
            return new DatabaseIdInfo(firstId - 1, lastId);
        }

        /// <summary>
        /// All three overloads delegate to SelectAnalogChannelReports. This one pages by
        /// reportStopId and maxResults with no period, with the kind fixed to AlarmEvent and both
        /// booleans false.
        /// </summary>
        public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel,
                                                                       long configurationId,
                                                                       long reportStopId, int maxResults)
        {
            return SelectAnalogChannelReports(analogChannel, configurationId,
                null, AnalysisType.AlarmEvent, false, false, reportStopId, maxResults);
        }

        /// <summary>
        /// Selects by period without paging, with the kind still fixed to AlarmEvent and both
        /// booleans false.
        /// </summary>
        public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel,
                                                                       long configurationId, IPeriod period)
        {
            return SelectAnalogChannelReports(analogChannel, configurationId, period, AnalysisType.AlarmEvent, false, false, null, null);
        }

        /// <summary>
        /// The only overload with a caller-chosen kind and the only one that passes true for the
        /// first boolean; it selects by period without paging.
        /// </summary>
        public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel,
                                                                        long configurationId, IPeriod period, AnalysisType kind)
        {
            return SelectAnalogChannelReports(analogChannel, configurationId, period, kind, true, false, null, null);
        }

        #endregion
    }
}
