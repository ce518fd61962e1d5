/*
 * Writes a list of analog channel reports to Oracle through stored procedures inside one
 * read-committed transaction, and offers four read methods that forward to
 * SelectAnalogChannelReports. The store method opens a connection from the shared factory and runs
 * three resource SQL statements. It then reuses one command for every report: it calls
 * insertAnalogChannelReports2 with 27 inputs and two outputs and, when the report has batch
 * information, calls insertAnalogChannelReportBatch with the first output. The smallest and
 * largest second outputs across all reports become the returned id range. An OracleException
 * during the inserts rolls the transaction back, and Oracle or invalid-operation errors surface as
 * DatabaseException.
 */
namespace Jalvirio.Fdm.Database.OracleAdapter
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using Common.BusinessEntities.Database;
    using Common.BusinessEntities.DataConversion;
    using Common.Interfaces.BusinessEntities;
    using Common.Interfaces.BusinessEntities.Reports;
    using Common.Interfaces.DatabaseService;
    using Common.Interfaces.Exceptions;
    using Oracle.DataAccess.Client;
    using Oracle.DataAccess.Types;
    using Properties;

    internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        #region IMeasurementDatabaseLayer Members

        /// <summary>
        /// Stores a list of analog channel reports to the database in a single transaction.
        /// Checks before the storing operation if a report is already stored in the database.
        /// </summary>
        /// <param name="configurationId">The database key for the configuration
        /// the analog channel reports are reported in.</param>
        /// <param name="analogChannelReports">List of reports to store</param>
        /// <returns>The minimum and maximum database id assigned to the analog channel reports
        /// before the storing operation.</returns>
        /// <exception cref="DatabaseException">is thrown, if a database exception occured during
        /// the operation.</exception>
        /// <exception cref="ArgumentException">is thrown, if a parameter is invalid.</exception>
        /// <remarks>During the storing operation insertAnalogChannelReports2 is called for every
        /// analog channel report and insertAnalogChannelReportBatch for every report with batch information.</remarks>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Object is part database connection management logic.")]
        public DatabaseIdInfo StoreIfNewAnalogChannelReports(long configurationId, IList<IAnalogChannelReport> analogChannelReports)
        {
            // Sentinels that the first report always replaces. With an empty list they survive,
            // and the method returns (long.MaxValue - 1, -1).
            long maxId = -1;
            long minId = long.MaxValue;

            // Checked before any connection is opened, so a null list costs no database work.
            if (analogChannelReports == null)
            {
                throw new ArgumentNullException("analogChannelReports");
            }

            // The connection is disposed when this block ends, whether the method commits, rolls
            // back or throws.
            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection oracleConnection = connection.Open();

                    // Every statement below, including the three resource statements, is enlisted
                    // in this transaction, so the report and batch rows are committed together or
                    // not at all.
                    using (OracleTransaction txn = oracleConnection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                    {
                        try
                        {
                            using (OracleCommand command = oracleConnection.CreateCommand())
                            {
                                command.Transaction = txn;
                                // The three resource statements run while CommandType is still the
                                // default text type. They must stay ahead of the CommandType
                                // switch below, or they would be sent as procedure names.
                                command.CommandText = ORResources.Sql_LockAnalysisTable;                         
                                command.ExecuteNonQuery();

                                command.CommandText = ORResources.Sql_LockAnalogChannelReportsTable;
                                command.ExecuteNonQuery();

                                command.CommandText = ORResources.Sql_LockAnalogChannelReportBatchTable;
                                command.ExecuteNonQuery();

                                // From here on, CommandText holds a procedure name, and it is
                                // rewritten on every pass because the batch insert changes it.
                                command.CommandType = System.Data.CommandType.StoredProcedure;

                                foreach (IAnalogChannelReport report in analogChannelReports)
                                {
                                    // The checksum is taken from the report as passed in and sent
                                    // as crcParam, before any output value exists.
                                    int checksum = Checksum.CalculateChecksum(report);

                                    // The procedure name is reset each iteration because a
                                    // previous report with batch information left the batch
                                    // procedure name in CommandText.
                                    command.CommandText = "insertAnalogChannelReports2";

                                    // Set command parameters.
                                    command.Parameters.Clear();
                                    // The command is bound by position, as BindByName is never
                                    // set. The order of Add calls must therefore match the
                                    // procedure's parameter list, and each numeric index must
                                    // match its Add.
                                    command.Parameters.Add(new OracleParameter("configurationRefParam", OracleDbType.Int64));
                                    command.Parameters[0].Value = configurationId;

                                    command.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                                    command.Parameters[1].Value = report.StartTime;

                                    command.Parameters.Add(new OracleParameter("startTimeParamOffset", OracleDbType.Int64));
                                    // Each offset is stored as a separate tick count beside its
                                    // timestamp, so the timestamp and its offset must stay in
                                    // adjacent parameters.
                                    command.Parameters[2].Value = report.StartTimeOffset.Ticks;

                                    command.Parameters.Add(new OracleParameter("stopTimeParam", OracleDbType.TimeStamp));
                                    command.Parameters[3].Value = report.StopTime;

                                    command.Parameters.Add(new OracleParameter("stopTimeParamOffset", OracleDbType.Int64));
                                    command.Parameters[4].Value = report.StopTimeOffset.Ticks;

                                    command.Parameters.Add(new OracleParameter("analysisKindParam", OracleDbType.Int32));
                                    command.Parameters[5].Value = (int)report.AnalysisKind;

                                    command.Parameters.Add(new OracleParameter("analogChannelRefParam", OracleDbType.Int64));
                                    command.Parameters[6].Value = report.Channel.DatabaseId;

                                    command.Parameters.Add(new OracleParameter("minValueParam", OracleDbType.Int32));
                                    // The float statistics (min, max and average) go through
                                    // DatabaseHelper.FloatToInt so they fit Int32 columns, and the
                                    // counters below go through DoubleToLong for Int64 columns.
                                    command.Parameters[7].Value = DatabaseHelper.FloatToInt(report.Min);

                                    command.Parameters.Add(new OracleParameter("minTimestampParam", OracleDbType.TimeStamp));
                                    command.Parameters[8].Value = report.MinTimestamp;

                                    command.Parameters.Add(new OracleParameter("minTimestampParamOffset", OracleDbType.Int64));
                                    command.Parameters[9].Value = report.MinTimestampOffset.Ticks;

                                    command.Parameters.Add(new OracleParameter("maxValueParam", OracleDbType.Int32));
                                    command.Parameters[10].Value = DatabaseHelper.FloatToInt(report.Max);

                                    command.Parameters.Add(new OracleParameter("maxTimestampParam", OracleDbType.TimeStamp));
                                    command.Parameters[11].Value = report.MaxTimestamp;

                                    command.Parameters.Add(new OracleParameter("maxTimestampParamOffset", OracleDbType.Int64));
                                    command.Parameters[12].Value = report.MaxTimestampOffset.Ticks;

                                    command.Parameters.Add(new OracleParameter("averageValueParam", OracleDbType.Int32));
                                    command.Parameters[13].Value = DatabaseHelper.FloatToInt(report.Average);

                                    command.Parameters.Add(new OracleParameter("valueStateParam", OracleDbType.Int16));
                                    // The enum-like state, limit and mode values are narrowed to
                                    // byte and sent as Int16, so their underlying values must fit
                                    // in a byte.
                                    command.Parameters[14].Value = (byte)report.ValueState;

                                    command.Parameters.Add(new OracleParameter("valueLimitParam", OracleDbType.Int16));
                                    command.Parameters[15].Value = (byte)report.ValueLimit;

                                    command.Parameters.Add(new OracleParameter("valueModeParam", OracleDbType.Int16));
                                    command.Parameters[16].Value = (byte)report.ValueMode;

                                    command.Parameters.Add(new OracleParameter("counterValueParam", OracleDbType.Int64));
                                    command.Parameters[17].Value = DatabaseHelper.DoubleToLong(report.Counter);

                                    command.Parameters.Add(new OracleParameter("totalCounterValueParam", OracleDbType.Int64));
                                    command.Parameters[18].Value = DatabaseHelper.DoubleToLong(report.TotalCounter);

                                    command.Parameters.Add(new OracleParameter("precisionParam", OracleDbType.Int16));
                                    command.Parameters[19].Value = report.Precision;

                                    command.Parameters.Add(new OracleParameter("counterStateParam", OracleDbType.Int16));
                                    command.Parameters[20].Value = (byte)report.CounterState;

                                    command.Parameters.Add(new OracleParameter("counterLimitParam", OracleDbType.Int16));
                                    command.Parameters[21].Value = (byte)report.CounterLimit;

                                    command.Parameters.Add(new OracleParameter("counterModeParam", OracleDbType.Int16));
                                    command.Parameters[22].Value = (byte)report.CounterMode;

                                    command.Parameters.Add(new OracleParameter("dataIntegrityParam", OracleDbType.Int16));
                                    command.Parameters[23].Value = (byte)report.DataIntegrity;

                                    command.Parameters.Add(new OracleParameter("crcParam", OracleDbType.Int32));
                                    command.Parameters[24].Value = checksum;

                                    command.Parameters.Add(new OracleParameter("durationParam", OracleDbType.Int64));
                                    command.Parameters[25].Value = report.TimePeriod.Ticks;

                                    command.Parameters.Add(new OracleParameter("flagsParam", OracleDbType.Int16));
                                    // IsAdditionalHour is the only input packed through
                                    // ReportFlagsToByte.
                                    command.Parameters[26].Value = DatabaseHelper.ReportFlagsToByte(report.IsAdditionalHour);

                                    // Output parameters
                                    command.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Decimal));
                                    // The two output parameters take indexes 27 and 28 only
                                    // because exactly 27 inputs are added before them.
                                    command.Parameters[27].Direction = System.Data.ParameterDirection.Output;

                                    command.Parameters.Add(new OracleParameter("tempAnalysisRef", OracleDbType.Int64));
                                    command.Parameters[28].Direction = System.Data.ParameterDirection.Output;

                                    command.ExecuteNonQuery();

                                    // ODP.NET returns numeric outputs as OracleDecimal, so each
                                    // one is unboxed and converted to long here. The two outputs
                                    // have different uses: the first becomes the batch key, and
                                    // the second feeds the id range.
                                    long analysisId = Convert.ToInt64(((OracleDecimal)command.Parameters[27].Value).Value, CultureInfo.InvariantCulture);
                                    long tempAnalysisId = Convert.ToInt64(((OracleDecimal)command.Parameters[28].Value).Value, CultureInfo.InvariantCulture);

                                    // For example, if reports return 12, 10 and 15, maxId ends at
                                    // 15 and minId ends at 10.
                                    if (maxId < tempAnalysisId)
                                    {
                                        maxId = tempAnalysisId;
                                    }

                                    if (tempAnalysisId < minId)
                                    {
                                        minId = tempAnalysisId;
                                    }

                                    // Reports without batch information get only the main insert.
                                    if (report.BatchInformation != null)
                                    {
                                        // The returned id is written onto the caller's batch
                                        // object. This happens before the parameter and checksum
                                        // calls below, so both already see the new DatabaseId.
                                        report.BatchInformation.DatabaseId = analysisId;

                                        command.CommandText = "insertAnalogChannelReportBatch";

                                        // Set command parameters.
                                        command.Parameters.Clear();
                                        command.Parameters.Add(new OracleParameter("analogChannelReportsRefParam", OracleDbType.Int64));
                                        command.Parameters[0].Value = report.BatchInformation.DatabaseId;

                                        command.Parameters.Add(new OracleParameter("batchNameParam", OracleDbType.NVarchar2));
                                        command.Parameters[1].Value = report.BatchInformation.BatchName;

                                        command.Parameters.Add(new OracleParameter("batchNumberParam", OracleDbType.Int64));
                                        command.Parameters[2].Value = report.BatchInformation.BatchNumber;

                                        command.Parameters.Add(new OracleParameter("batchStateParam", OracleDbType.Int16));
                                        command.Parameters[3].Value = (byte)report.BatchInformation.Status;

                                        command.Parameters.Add(new OracleParameter("dataIntegrityParam", OracleDbType.Int16));
                                        command.Parameters[4].Value = (byte)report.BatchInformation.DataIntegrity;

                                        command.Parameters.Add(new OracleParameter("checksumParam", OracleDbType.Int32));
                                        command.Parameters[5].Value = Checksum.CalculateChecksum(report.BatchInformation);

                                        command.ExecuteNonQuery();
                                    }
                                }

                                // Commit runs only after every report and batch insert has
                                // succeeded. An empty list still runs the three resource
                                // statements and commits.
                                txn.Commit();
                            }
                        }
                        catch (OracleException ex)
                        {
                            // Only an OracleException from the statements or the commit reaches
                            // this rollback. The wrapped exception then leaves this block with the
                            // original as its inner exception.
                            txn.Rollback();
                            throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                        }
                    }
                }
                catch (OracleException ex)
                {
                    // This catches failures outside the transaction block, such as opening the
                    // connection or beginning the transaction.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }

            // The lower bound is one below the smallest returned id. With ids 10, 12 and 15, the
            // result is (9, 15).
            return new DatabaseIdInfo((minId - 1), maxId);
        }


        /// <summary>
        /// Passes no period, kind 0 with its flag off and the second flag off, and forwards
        /// reportStopId and maxResults. This is the only overload that supplies those last two
        /// values.
        /// </summary>
        public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel, long configurationId, long reportStopId, int maxResults)
        {
            // The trailing reportStopId and maxResults arguments are what distinguish this call.
            // The other overloads pass null for both.
            return SelectAnalogChannelReports(analogChannel, configurationId, null, 0, false, false, reportStopId, maxResults);
        }

        /// <summary>
        /// Passes the period with the kind flag and the second flag both off, and null for the stop
        /// id and the result limit.
        /// </summary>
        public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel, long configurationId, IPeriod period)
        {
            return SelectAnalogChannelReports(analogChannel, configurationId, period, 0, false, false, null, null);
        }

        /// <summary>
        /// Same as the period overload, except that the kind is forwarded with its flag set to
        /// true, so the selection receives it as active.
        /// </summary>
        public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReports(IChannel analogChannel, long configurationId, IPeriod period, Common.Interfaces.Enums.AnalysisType kind)
        {
            return SelectAnalogChannelReports(analogChannel, configurationId, period, kind, true, false, null, null);
        }

        /// <summary>
        /// Differs from the previous overload only in the second boolean, which is true here. The
        /// method name ties that flag to stop time.
        /// </summary>
        public DatabaseResultList<IAnalogChannelReport> GetAnalogChannelReportsByStopTime(IChannel analogChannel, long configurationId, IPeriod period, Common.Interfaces.Enums.AnalysisType kind)
        {
            return SelectAnalogChannelReports(analogChannel, configurationId, period, kind, true, true, null, null);
        }
        #endregion
    }
}
