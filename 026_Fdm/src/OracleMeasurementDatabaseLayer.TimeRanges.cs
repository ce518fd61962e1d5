/*
 * Reads report time ranges and report lists for channels, and stores batches, in the Oracle
 * database. Each method opens its own connection, and most run their commands in a read-committed
 * transaction. A method commits on success, rolls back on OracleException inside the command
 * block, and wraps database errors in DatabaseException. The GetReports overloads fetch reports
 * through other members, then call ReadAnalysisRef to move the caller's stop id forward to the
 * last report returned, so repeated calls can page onward. StoreIfNewBatch resolves an analysis
 * id, locks the batch table, and either reuses a matching batch row or inserts a new one within
 * one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Oracle.DataAccess.Client;
using DatabaseHelper = Jalvirio.Fdm.Common.BusinessEntities.DataConversion.DatabaseHelper;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    /// <summary>
    /// <para>
    /// <b><i>Internal Type:</i></b><br/>
    /// The <code>OracleMeasurementDatabaseLayer</code> provides an abstraction upon the actual database persistence mechanism used by the measurement
    /// service. This implementation uses an Oracle database.
    /// </para>
    /// </summary>
    internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        #region << IMeasurementDatabaseLayer Members >>

        /// <summary>
        /// Returns the report time ranges that fall inside maximumPeriod for one channel and
        /// analysis type. Each range comes with its duration and its additional-hour flag. Null
        /// channel or maximumPeriod throws before any connection is opened.
        /// </summary>
        public IList<IExtendedPeriod> GetAvailableTimeRanges(long configurationId, IChannel channel, IPeriod maximumPeriod, AnalysisType analysisType)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            if (maximumPeriod == null)
                throw new ArgumentNullException("maximumPeriod");

            using (var connectionHelper = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = connectionHelper.Open();

                    using (OracleTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;

                        try
                        {
                            // Analog and digital channels use different SQL and differently named
                            // channel parameters. The rest of the parameter set is the same.
                            if (channel.IsAnalog)
                            {
                                command.CommandText = ORResources.Sql_SelectAnalogChannelReportAvailableTimeRanges;
                                command.Parameters.Clear();

                                // Both ids are bound explicitly as Int64 input parameters. Start
                                // and stop time go through the Add overload that takes a value.
                                command.Parameters.Add(":configurationRef", OracleDbType.Int64, configurationId, ParameterDirection.Input);
                                command.Parameters.Add(":analogChannelRef", OracleDbType.Int64, channel.DatabaseId, ParameterDirection.Input);
                                command.Parameters.Add(":startTime", maximumPeriod.StartTime);
                                command.Parameters.Add(":stopTime", maximumPeriod.StopTime);
                                // The enum is sent as its int value, so the stored analysis type
                                // must use the same numbering.
                                command.Parameters.Add(":analysisType", (int) analysisType);
                            }
                            else
                            {
                                command.CommandText = ORResources.Sql_SelectDigitalChannelReportAvailableTimeRanges;
                                command.Parameters.Clear();

                                command.Parameters.Add(":configurationRef", OracleDbType.Int64, configurationId, ParameterDirection.Input);
                                command.Parameters.Add(":digitalChannelRef", OracleDbType.Int64, channel.DatabaseId, ParameterDirection.Input);
                                command.Parameters.Add(":startTime", maximumPeriod.StartTime);
                                command.Parameters.Add(":stopTime", maximumPeriod.StopTime);
                                command.Parameters.Add(":analysisType", (int) analysisType);
                            }

                            using (var resultSet = new DataSet())
                            {
                                resultSet.Locale = CultureInfo.InvariantCulture;
                                using (OracleDataAdapter dataAdapter = new OracleDataAdapter(command))
                                    dataAdapter.Fill(resultSet);

                                // The commit runs right after Fill, before the rows are read,
                                // because the rows are already held in memory in the DataSet.
                                transaction.Commit();

                                // If the query yields no table, the method falls through to the
                                // empty list at its end. A table with no rows returns an empty
                                // list here instead.
                                if (resultSet.Tables.Count > 0)
                                {
                                    List<IExtendedPeriod> timeRangeList = new List<IExtendedPeriod>();
                                    foreach (DataRow row in resultSet.Tables[0].Rows)
                                    {
                                        // The columns startTime, stopTime, duration and flags must
                                        // exist, and startTime and stopTime must be non-null dates
                                        // for the casts to succeed. Duration is read as ticks; for
                                        // example, 36000000000 gives one hour.
                                        IPeriod basePeriod = new Period((DateTime) row["startTime"], (DateTime) row["stopTime"]);
                                        ExtendedPeriod period = new ExtendedPeriod(basePeriod)
                                                                    {
                                                                        TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
                                                                    };
                                        // Only the additional-hour meaning of the flags byte is
                                        // carried into the result.
                                        byte flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                        period.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);
                                        timeRangeList.Add(period);
                                    }

                                    return timeRangeList;
                                }
                            }
                        }
                        catch (OracleException e)
                        {
                            // Rolls back a failure from Fill or from the commit, then wraps it.
                            // The outer catch does not handle DatabaseException, so the wrapped
                            // error leaves the method unchanged.
                            transaction.Rollback();
                            throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                        }
                    }
                }
                catch (OracleException e)
                {
                    // Covers failures from Open, BeginTransaction and CreateCommand, which happen
                    // before the inner try starts.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
                catch (InvalidOperationException e)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
            }

            // Only reached when Fill produced no table.
            return new List<IExtendedPeriod>();
        }

        /// <summary>
        /// Same parameters, flow and result shape as GetAvailableTimeRanges. The only difference is
        /// the pair of SQL statements it runs, so any change to the mapping of rows to results must
        /// be made in both methods.
        /// </summary>
        public IList<IExtendedPeriod> GetAvailableTimeRangesByStopTime(long configurationId, IChannel channel, IPeriod maximumPeriod, AnalysisType analysisType)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            if (maximumPeriod == null)
                throw new ArgumentNullException("maximumPeriod");

            using (var connectionHelper = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = connectionHelper.Open();

                    using (OracleTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;

                        try
                        {
                            if (channel.IsAnalog)
                            {
                                // This SQL is separate from the one GetAvailableTimeRanges uses;
                                // the selection by stop time lives in the SQL text itself.
                                command.CommandText = ORResources.Sql_SelectAnalogChannelReportAvailableTimeRanges2;
                                command.Parameters.Clear();

                                command.Parameters.Add(":configurationRef", OracleDbType.Int64, configurationId, ParameterDirection.Input);
                                command.Parameters.Add(":analogChannelRef", OracleDbType.Int64, channel.DatabaseId, ParameterDirection.Input);
                                command.Parameters.Add(":startTime", maximumPeriod.StartTime);
                                command.Parameters.Add(":stopTime", maximumPeriod.StopTime);
                                command.Parameters.Add(":analysisType", (int) analysisType);
                            }
                            else
                            {
                                command.CommandText = ORResources.Sql_SelectDigitalChannelReportAvailableTimeRanges2;
                                command.Parameters.Clear();

                                command.Parameters.Add(":configurationRef", OracleDbType.Int64, configurationId, ParameterDirection.Input);
                                command.Parameters.Add(":digitalChannelRef", OracleDbType.Int64, channel.DatabaseId, ParameterDirection.Input);
                                command.Parameters.Add(":startTime", maximumPeriod.StartTime);
                                command.Parameters.Add(":stopTime", maximumPeriod.StopTime);
                                command.Parameters.Add(":analysisType", (int) analysisType);
                            }

                            using (var resultSet = new DataSet())
                            {
                                resultSet.Locale = CultureInfo.InvariantCulture;
                                using (OracleDataAdapter dataAdapter = new OracleDataAdapter(command))
                                    dataAdapter.Fill(resultSet);

                                transaction.Commit();

                                if (resultSet.Tables.Count > 0)
                                {
                                    List<IExtendedPeriod> timeRangeList = new List<IExtendedPeriod>();
                                    foreach (DataRow row in resultSet.Tables[0].Rows)
                                    {
                                        IPeriod basePeriod = new Period((DateTime) row["startTime"], (DateTime) row["stopTime"]);
                                        ExtendedPeriod period = new ExtendedPeriod(basePeriod)
                                                                    {
                                                                        TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
                                                                    };
                                        byte flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                        period.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);
                                        timeRangeList.Add(period);
                                    }

                                    return timeRangeList;
                                }
                            }
                        }
                        catch (OracleException e)
                        {
                            transaction.Rollback();
                            throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                        }
                    }
                }
                catch (OracleException e)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
                catch (InvalidOperationException e)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
            }

            return new List<IExtendedPeriod>();
        }

        /// <summary>
        /// Returns the alarm reports of a configuration whose AnalysisKind equals analysisType,
        /// together with the checksum validity and a stop id for the next page.
        /// </summary>
        public DatabaseResultListWithIdInfo<IReportBase> GetReports(long configDatabaseId, AnalysisType analysisType, long reportStopId, int maxResults)
        {
            // GetAlarmReports is given a configuration object that carries only the database id;
            // no other field of it is loaded.
            IConfiguration configuration = new Configuration { DatabaseId = configDatabaseId };

            List<IReportBase> returnList = new List<IReportBase>();
            // The maxResults limit applies before the kind filter, so the result can hold fewer
            // than maxResults reports even when more matching reports exist.
            DatabaseResultList<IAlarmReport> alarms = GetAlarmReports(configuration, reportStopId, maxResults);
            foreach (IAlarmReport alarmReport in alarms.Results)
            {
                if (alarmReport.AnalysisKind == analysisType)
                {
                    returnList.Add(alarmReport);
                }
            }

            // The stop id starts at the caller's value and only ever moves up. It follows the last
            // alarm fetched, even if that alarm was filtered out by kind.
            long resultStopReportId = reportStopId;
            if (alarms.Results.Count > 0)
            {
                // A -1 from ReadAnalysisRef, meaning no matching row, leaves the stop id unchanged
                // unless reportStopId was itself below -1.
                long lastDatabaseId = ReadAnalysisRef(configDatabaseId, alarms.Results[alarms.Results.Count - 1]);
                if (resultStopReportId < lastDatabaseId)
                {
                    resultStopReportId = lastDatabaseId;
                }
            }

            return new DatabaseResultListWithIdInfo<IReportBase>(returnList, alarms.IsChecksumValid, resultStopReportId);
        }

        /// <summary>
        /// Channel-specific overload. It first loads the full configuration, then fetches that
        /// channel's reports through DatabaseHelper, and moves the stop id forward the same way as
        /// the overload above.
        /// </summary>
        public DatabaseResultListWithIdInfo<IReportBase> GetReports(long configDatabaseId, AnalysisType analysisType, IChannel channel, long reportStopId, int maxResults)
        {
            IConfiguration configuration;
            using (var connectionHelper = _factory.Create(true))
            {
                try
                {
                    var connection = connectionHelper.Open();
                    // This command has no transaction and is used only to load the configuration.
                    using (var command = connection.CreateCommand())
                    {
                        var configurationListResult = OracleStructuralDatabaseLayerHelper.GetConfiguration(configDatabaseId, command);

                        // A missing or ambiguous configuration gives an empty list that keeps the
                        // checksum flag and the caller's stop id, rather than an exception.
                        if (configurationListResult.Results.Count != 1)
                        {
                            return new DatabaseResultListWithIdInfo<IReportBase>(
                                new List<IReportBase>(),
                                configurationListResult.IsChecksumValid,
                                reportStopId);
                        }

                        configuration = configurationListResult.Results[0];
                    }
                }
                catch (OracleException e)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
            }

            // Runs after the connection above is disposed, and passes this layer in, so
            // DatabaseHelper can call back into this class on new connections.
            var reportList = DatabaseHelper.GetReportsForChannel(this, configuration, channel, reportStopId, maxResults, analysisType);

            long resultStopReportId = reportStopId;
            if (reportList.Results.Count > 0)
            {
                // Like the other overload, the stop id is only raised, never lowered, and a -1
                // lookup does not raise it unless reportStopId was below -1.
                long lastDatabaseId = ReadAnalysisRef(configDatabaseId, reportList.Results[reportList.Results.Count - 1]);
                if (resultStopReportId < lastDatabaseId)
                {
                    resultStopReportId = lastDatabaseId;
                }
            }

            return new DatabaseResultListWithIdInfo<IReportBase>(reportList.Results, reportList.IsChecksumValid, resultStopReportId);
        }

        #endregion

        // ## STORE ################################

        public DatabaseIdInfo StoreIfNewBatch(long configurationId, long batchSettingsId, IBatch batch)
        {
            // Finds or creates a batch row under the analysis row that matches the batch's times,
            // kind, period and additional-hour flag, and writes the row id into batch.DatabaseId.
            // The checksum below is stored only when the batch is inserted.
            if (batch == null) throw new ArgumentNullException("batch");

            int crc = Checksum.CalculateChecksum(batch);

            using (var connectionHelper = _factory.Create(true))
            {
                try
                {
                    OracleConnection connection = connectionHelper.Open();

                    using (OracleTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        // GetAnalysisId runs on the same connection and transaction, so the
                        // analysis row it uses is committed or rolled back together with the
                        // batch. It runs outside the inner try, so an OracleException it throws
                        // goes to the outer catch without an explicit rollback.
                        long analysisId = GetAnalysisId(connection, transaction, configurationId, batch.StartTime, batch.StartTimeOffset, batch.StopTime,
                                                        batch.StopTimeOffset, batch.AnalysisKind, batch.TimePeriod, batch.IsAdditionalHour);

                        using (OracleCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            try
                            {
                                //- Lock the BatchesTable to prevent double data because of multithread inserts 
                                command.CommandText = ORResources.Sql_LockBatchTable;
                                command.ExecuteNonQuery();

                                //- Check if Batch already exists
                                command.CommandText = ORResources.Sql_SelectBatchId;
                                // A batch counts as already stored only if analysis, settings,
                                // description, name, number and data integrity all match. Status
                                // flag, user fields and crc do not take part in the match.
                                command.Parameters.Add(":analysisRef", analysisId);
                                command.Parameters.Add(":batchSettingsRef", batchSettingsId);
                                command.Parameters.Add(":description", batch.Description);
                                command.Parameters.Add(":name", batch.Name);
                                command.Parameters.Add(":batchNumber", batch.BatchNumber);
                                command.Parameters.Add(":dataIntegrity", (byte) batch.DataIntegrity);

                                using (var resultSet = new DataSet())
                                {
                                    resultSet.Locale = CultureInfo.InvariantCulture;
                                    using (OracleDataAdapter dataAdapter = new OracleDataAdapter(command))
                                        dataAdapter.Fill(resultSet);

                                    if (resultSet.Tables.Count > 0 && resultSet.Tables[0].Rows.Count > 0)
                                    {
                                        DataRow row = resultSet.Tables[0].Rows[0];
                                        // The id is written into the caller's batch object, both
                                        // here and after an insert.
                                        batch.DatabaseId = Convert.ToInt64(row["id"], CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        //- insert batch
                                        command.CommandText = ORResources.Sql_InsertBatch;
                                        // The select's six parameters are still attached to the
                                        // command. Clearing them stops the insert from carrying
                                        // extra or wrongly placed binds.
                                        command.Parameters.Clear();

                                        command.Parameters.Add(":analysisRef", analysisId);
                                        command.Parameters.Add(":batchSettingsRef", batchSettingsId);

                                        command.Parameters.Add(":description", batch.Description);
                                        command.Parameters.Add(":name", batch.Name);
                                        command.Parameters.Add(":batchNumber", batch.BatchNumber);
                                        command.Parameters.Add(":statusFlag", batch.Flag);
                                        command.Parameters.Add(":startUserId", batch.StartUserId);
                                        command.Parameters.Add(":startUserName", batch.StartUserName);
                                        command.Parameters.Add(":stopUserId", batch.StopUserId);
                                        command.Parameters.Add(":stopUserName", batch.StopUserName);
                                        command.Parameters.Add(":dataIntegrity", (byte) batch.DataIntegrity);
                                        command.Parameters.Add(":crc", crc);

                                        // The insert SQL is expected to return the new id as a
                                        // scalar, which is converted to long. A null scalar would
                                        // make this conversion fail.
                                        batch.DatabaseId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                                    }
                                }

                                transaction.Commit();

                                // The same pair is returned whether the batch was found or
                                // inserted: analysisId - 1 and analysisId. For example, analysis
                                // id 42 gives (41, 42).
                                return new DatabaseIdInfo(analysisId - 1, analysisId);
                            }
                            catch (OracleException e)
                            {
                                // Rolls back the select or insert and releases the table lock
                                // taken in this transaction, then wraps the error.
                                transaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                            }
                        }
                    }
                }
                catch (OracleException e)
                {
                    // Catches failures from Open, BeginTransaction and GetAnalysisId, and wraps
                    // them in the same DatabaseException.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
                catch (InvalidOperationException e)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, e);
                }
            }
        }

        // ## GET ################################

        public DatabaseResultList<IBatch> GetBatches(long batchSettingsId, long reportStopId, int maxResults)
        {
            // Paged form: the stop id and maxResults go to GetBatchesInternal as given.
            return GetBatchesInternal(batchSettingsId, reportStopId, maxResults);
        }

        public DatabaseResultList<IBatch> GetBatches(long batchSettingsId)
        {
            // Unpaged form: passes null for both stop id and limit, so what it returns depends on
            // how GetBatchesInternal treats those nulls.
            return GetBatchesInternal(batchSettingsId, null, null);
        }
    }
}
