/*
 * Writes a batch of logbook entries for one configuration to Oracle inside a single ReadCommitted
 * transaction, calling the insertLogbook stored procedure once per entry through one reused
 * command. Each entry is wrapped in LogbookDatabaseWrapper, which supplies the column values. The
 * id the procedure returns is passed, along with the same command and wrapper, to
 * InsertAnalyzerCalibrationLogbook or InsertCalibrationLogbook for entries implementing those
 * interfaces. Oracle and invalid-operation failures surface as DatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    /// <summary>
    /// The oracle orm class is used to handle the database calls;
    /// </summary>
    internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        #region IDatabaseOperation Members
        public void StoreIfNewLogbookEntry(long configurationId, IList<ILogbook> deviceLogFiles) {

            // A null list is rejected before any connection is opened; an empty list still opens a
            // connection and commits an empty transaction.
            if (deviceLogFiles == null) { throw new ArgumentNullException("deviceLogFiles"); }

            using (DatabaseConnection<OracleConnection> conn = _factory.Create(true)) {
                try {

                    OracleConnection dBConnection = conn.Open();

                    // Every insert of the batch, including the calibration detail rows, shares
                    // this transaction, so a failure on any entry discards the earlier ones too.
                    using (OracleTransaction trans = dBConnection.BeginTransaction(IsolationLevel.ReadCommitted)) {

                        // One command serves every entry; its transaction is assigned once here
                        // and stays set across iterations.
                        using (OracleCommand cmd = dBConnection.CreateCommand()) {
                            cmd.Transaction = trans;

                            try {

                                foreach (ILogbook logbook  in deviceLogFiles) {
                                    // Command text and type are set again at the start of each
                                    // iteration, so whatever the calibration helpers leave on the
                                    // shared command does not carry into the next insert.
                                    cmd.CommandText = "insertLogbook";
                                    cmd.CommandType = CommandType.StoredProcedure;

                                    LogbookDatabaseWrapper loglineObj = new LogbookDatabaseWrapper(logbook);

                                    // Clearing is required because parameters are addressed by
                                    // index 0 to 11 below, which only holds if the collection
                                    // starts empty for each entry.
                                    cmd.Parameters.Clear();

                                    cmd.Parameters.Add(new OracleParameter("configurationRefParam", OracleDbType.Int64));
                                    cmd.Parameters[0].Value = configurationId;

                                    cmd.Parameters.Add(new OracleParameter("logbookTypeParam", OracleDbType.Int16));
                                    cmd.Parameters[1].Value = loglineObj.LogbookType;

                                    cmd.Parameters.Add(new OracleParameter("logbookTimeStampParam", OracleDbType.TimeStamp));
                                    cmd.Parameters[2].Value = loglineObj.Timestamp;

                                    cmd.Parameters.Add(new OracleParameter("logbookFlagsParam", OracleDbType.Int16));
                                    cmd.Parameters[3].Value = loglineObj.Flags;

                                    cmd.Parameters.Add(new OracleParameter("logbookCategory", OracleDbType.Int16));
                                    cmd.Parameters[4].Value = loglineObj.Category;

                                    cmd.Parameters.Add(new OracleParameter("logbookNumber", OracleDbType.Int32));
                                    cmd.Parameters[5].Value = loglineObj.Number;

                                    cmd.Parameters.Add(new OracleParameter("userId", OracleDbType.Int32));
                                    cmd.Parameters[6].Value = loglineObj.UserIdentifier;

                                    cmd.Parameters.Add(new OracleParameter("logbookUserName", OracleDbType.NVarchar2));
                                    cmd.Parameters[7].Value = loglineObj.UserName;

                                    // The blob size comes from the wrapper's data length, so a
                                    // null LogbookData fails here with NullReferenceException
                                    // rather than a DatabaseException.
                                    cmd.Parameters.Add(new OracleParameter("logbookData", OracleDbType.Blob, loglineObj.LogbookData.Length));
                                    cmd.Parameters[8].Value = loglineObj.LogbookData;

                                    cmd.Parameters.Add(new OracleParameter("dataIntegrity", OracleDbType.Int16));
                                    cmd.Parameters[9].Value = loglineObj.DataIntegrity;

                                    cmd.Parameters.Add(new OracleParameter("checksum", OracleDbType.Int32));
                                    cmd.Parameters[10].Value = loglineObj.Checksum;

                                    // Output parameter through which the procedure hands back the
                                    // id of the new logbook row as an OracleDecimal.
                                    cmd.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Decimal));
                                    cmd.Parameters[11].Direction = ParameterDirection.Output;

                                    cmd.ExecuteNonQuery();

                                    // The OracleDecimal is unwrapped to a decimal and converted to
                                    // long, e.g. 42 becomes 42L; this id links the detail rows to
                                    // the logbook row.
                                    var logbookId = Convert.ToInt64(((OracleDecimal) cmd.Parameters[11].Value).Value, CultureInfo.InvariantCulture);
                                    {
                                        // Two independent checks, so an entry implementing both
                                        // interfaces gets both detail inserts, analyzer
                                        // calibration first.
                                        var analyzerCalibrationLogbook = logbook as IAnalyzerCalibrationLogbook;
                                        if (analyzerCalibrationLogbook != null) {
                                            InsertAnalyzerCalibrationLogbook(analyzerCalibrationLogbook, cmd, logbookId, loglineObj);
                                        }
                                    }

                                    {
                                        var calibrationLogbook = logbook as ICalibrationLogbook;
                                        if (calibrationLogbook != null) {
                                            InsertCalibrationLogbook(calibrationLogbook, cmd, logbookId, loglineObj);
                                        }
                                    }
                                }

                                // Commit happens only after every entry and its detail rows have
                                // been inserted.
                                trans.Commit();

                            } catch (OracleException exception) {
                                // Only OracleException triggers this explicit rollback; the
                                // wrapped exception then passes through the outer handlers, whose
                                // types do not match it.
                                trans.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                } catch (OracleException exception) {
                    // Catches Oracle errors raised while opening the connection or beginning the
                    // transaction.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, exception);
                } catch (InvalidOperationException exception) {
                    // Invalid-operation errors from opening the connection or using the command
                    // are reported the same way as database errors.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, exception);
                }
            }
        }
        #endregion
    }
}
