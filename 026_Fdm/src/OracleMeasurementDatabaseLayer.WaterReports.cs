/*
 * Provides the public report operations of the Oracle measurement layer: reading digital-channel
 * reports, storing external-water and waste-water reports unless a matching one already exists,
 * and reading water reports through the private select helpers. The readers share one pattern:
 * open a connection, run a resource SQL query in a read-committed transaction, commit, map the
 * rows and check each row's crc again. The store methods compute the report's checksum first,
 * resolve an analysis id with GetAnalysisId in the same transaction, run the lock statement, look
 * for an existing matching row and insert only when none is found, committing it all together.
 * Oracle and invalid-operation errors surface as DatabaseException.
 */
#region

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
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;
using ORResources = Jalvirio.Fdm.Database.OracleAdapter.Properties.ORResources;

#endregion

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    /// <summary>
    /// Oracle implementation of the IMeasurementDatabaseLayer
    /// </summary>
    internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        #region Public Interface

        /// <summary>
        /// Reads at most maxResults digital-channel reports for one configuration, channel, period
        /// and analysis type; useStopTimeOnly selects which of two resource queries runs, and every
        /// row is checked against its stored crc as in the water reads.
        /// </summary>
        public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId,
            IPeriod period, AnalysisType analysisType, bool useStopTimeOnly, int maxResults)
        {
            // Both arguments are dereferenced to build parameters, so null is rejected up front
            // with ArgumentNullException instead of failing later inside the query code.
            if (digitalChannel == null)
            {
                throw new ArgumentNullException("digitalChannel");
            }

            if (period == null)
            {
                throw new ArgumentNullException("period");
            }

            using (var dbConnection = _factory.Create(true))
            {
                try
                {
                    var connection = dbConnection.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            try
                            {
                                // Only the SQL text depends on useStopTimeOnly; the parameter list
                                // below is the same for both, so both statements must declare the
                                // same placeholders in the same order.
                                if (useStopTimeOnly)
                                {
                                    command.CommandText = ORResources.Sql_SelectDigitalChannelReportWithKindByStopTimeAndLimit;
                                }
                                else
                                {
                                    command.CommandText = ORResources.Sql_SelectDigitalChannelReportWithKindAndLimit;
                                }

                                // Ids and the limit are bound with explicit OracleDbType values,
                                // while the time and kind types are inferred; since ODP.NET binds
                                // by position by default, this Add order must match both
                                // statements.
                                command.Parameters.Add(":configurationRef", OracleDbType.Int64, configurationId, ParameterDirection.Input);
                                command.Parameters.Add(":digitalChannelRef", OracleDbType.Int64, digitalChannel.DatabaseId, ParameterDirection.Input);
                                command.Parameters.Add(":startTime", period.StartTime);
                                command.Parameters.Add(":stopTime", period.StopTime);
                                // Kind is bound as a byte here, while the water queries bind it as
                                // an int.
                                command.Parameters.Add(":kind", (byte)analysisType);
                                command.Parameters.Add(":maxResults", OracleDbType.Int32, maxResults, ParameterDirection.Input);

                                using (var results = new DataSet())
                                {
                                    results.Locale = CultureInfo.InvariantCulture;
                                    using (var dataAdapter = new OracleDataAdapter(command))
                                    {
                                        dataAdapter.Fill(results);
                                    }

                                    // Committed as soon as the rows are in memory; the mapping
                                    // below needs no transaction.
                                    transaction.Commit();

                                    if (results.Tables.Count > 0)
                                    {
                                        var reports = new List<IDigitalChannelReport>();
                                        // Cleared by any single failing row; all rows are returned
                                        // regardless.
                                        bool isDataValid = true;

                                        foreach (DataRow row in results.Tables[0].Rows)
                                        {
                                            var report = new DigitalChannelReport();
                                            report.DatabaseId = Convert.ToInt64(row["id"], CultureInfo.InvariantCulture);
                                            report.Channel = digitalChannel;
                                            report.StartTime = (DateTime)row["startTime"];
                                            report.StartTimeOffset = new TimeSpan(Convert.ToInt64(row["startTimeOffset"], CultureInfo.InvariantCulture));
                                            report.StopTime = (DateTime)row["stopTime"];
                                            report.StopTimeOffset = new TimeSpan(Convert.ToInt64(row["stopTimeOffset"], CultureInfo.InvariantCulture));
                                            report.AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), Convert.ToInt32(row["kind"], CultureInfo.InvariantCulture));
                                            report.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture));
                                            // Counter and total counter are stored as longs and
                                            // converted to double by DatabaseHelper.LongToDouble;
                                            // precision is read as a plain byte and kept as is.
                                            report.Counter = DatabaseHelper.LongToDouble(Convert.ToInt64(row["counterValue"], CultureInfo.InvariantCulture));
                                            report.TotalCounter = DatabaseHelper.LongToDouble(Convert.ToInt64(row["totalCounterValue"], CultureInfo.InvariantCulture));
                                            report.Precision = Convert.ToByte(row["precision"], CultureInfo.InvariantCulture);
                                            // State, limit and mode come from byte columns;
                                            // Enum.ToObject accepts any byte, so unknown codes
                                            // pass through as undefined enum values, while a
                                            // stored value over 255 makes Convert.ToByte throw
                                            // OverflowException.
                                            report.CounterState = (StateType)Enum.ToObject(typeof(StateType), Convert.ToByte(row["counterState"], CultureInfo.InvariantCulture));
                                            report.CounterLimit = (LimitType)Enum.ToObject(typeof(LimitType), Convert.ToByte(row["counterLimit"], CultureInfo.InvariantCulture));
                                            report.CounterMode = (CounterType)Enum.ToObject(typeof(CounterType), Convert.ToByte(row["counterMode"], CultureInfo.InvariantCulture));
                                            report.TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture));

                                            byte flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                            report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);

                                            int storedChecksum = Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture);
                                            // Checksum over the fully filled report, taken before
                                            // the invalid flag may be added, using the
                                            // IDigitalChannelReport overload.
                                            int calculatedChecksum = Checksum.CalculateChecksum((IDigitalChannelReport)report);
                                            if (storedChecksum != calculatedChecksum || report.DataIntegrity.IsChecksumInvalid())
                                            {
                                                // Existing integrity bits are kept and
                                                // ChecksumInvalid is added. Example: a row whose crc
                                                // matches but whose integrity already has
                                                // ChecksumInvalid still fails the check and clears
                                                // isDataValid.
                                                report.DataIntegrity = report.DataIntegrity | DataIntegrityType.ChecksumInvalid;
                                                isDataValid = false;
                                            }

                                            reports.Add(report);
                                        }

                                        return new DatabaseResultList<IDigitalChannelReport>(reports, isDataValid);
                                    }
                                }
                            }
                            catch (OracleException exc)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, exc);
                            }
                        }
                    }
                }
                catch (OracleException exc)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, exc);
                }
                catch (InvalidOperationException exc)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, exc);
                }
            }

            // Reached only when Fill produced no table; an empty table instead returns an empty
            // list, also marked valid, from inside the branch above.
            return new DatabaseResultList<IDigitalChannelReport>(new List<IDigitalChannelReport>(), true);
        }

        /// <summary>
        /// Stores an external-water report unless the existence check finds a matching row, and
        /// reports the analysis id it inserted under through DatabaseIdInfo.
        /// </summary>
        public DatabaseIdInfo StoreIfNewExternalWaterReport(long configurationId, IExternalWaterReport externalWaterReport)
        {
            // Starting values that stay unchanged when nothing is inserted.
            long idLowest = -1;
            long idHighest = long.MaxValue;

            if (externalWaterReport == null)
            {
                throw new ArgumentNullException("externalWaterReport");
            }

            // Computed once, before connecting; the same value serves as a key of the existence
            // check and as the crc of the inserted row, which the readers later recompute and
            // compare.
            int checkSumExt = Checksum.CalculateChecksum(externalWaterReport);

            using (var dbConnection = _factory.Create(true))
            {
                try
                {
                    var connection = dbConnection.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        // The analysis id is resolved in the same transaction before the lock, so
                        // it is committed or rolled back together with the report; an
                        // OracleException from this call lies outside the inner try and so reaches
                        // the outer handler without an explicit Rollback.
                        var analysisRef = GetAnalysisId(connection, transaction,
                            configurationId,
                            externalWaterReport.StartTime, externalWaterReport.StartTimeOffset,
                            externalWaterReport.StopTime, externalWaterReport.StopTimeOffset,
                            externalWaterReport.AnalysisKind, externalWaterReport.TimePeriod, externalWaterReport.IsAdditionalHour);

                        using (OracleCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            try
                            {
                                // Runs first in the transaction, before any parameter is added to
                                // the reused command, so the existence check and the insert below
                                // both happen after it and before Commit.
                                command.CommandText = ORResources.Sql_LockExternalWaterReportsTable;
                                command.ExecuteNonQuery();

                                // Changing CommandText reuses the command within the same
                                // transaction; the lock statement ran before these parameters were
                                // added.
                                command.CommandText = ORResources.Sql_SelectExistingExternalWaterReports;
                                command.Parameters.Add(":channelRef", externalWaterReport.Channel.DatabaseId);
                                command.Parameters.Add(":channelType", DatabaseHelper.GetChannelType(externalWaterReport.Channel));
                                command.Parameters.Add(":analysisRef", analysisRef);
                                command.Parameters.Add(":dataIntegrity", (byte)externalWaterReport.DataIntegrity);
                                // The existence check is parameterized by channel, channel type,
                                // analysis id, integrity and crc; any returned row skips the
                                // insert.
                                command.Parameters.Add(":crc", checkSumExt);

                                using (var results = new DataSet())
                                {
                                    results.Locale = CultureInfo.InvariantCulture;
                                    using (var dataAdapter = new OracleDataAdapter(command))
                                    {
                                        dataAdapter.Fill(results);
                                    }

                                    // Insert only when Fill returned no table or an empty one; a
                                    // match leaves both id variables at their starting values.
                                    if (results.Tables.Count <= 0 || results.Tables[0].Rows.Count <= 0)
                                    {
                                        using (OracleCommand cmdInsert = connection.CreateCommand())
                                        {
                                            cmdInsert.Transaction = transaction;

                                            cmdInsert.CommandText = ORResources.Sql_InsertExternalWaterReport;
                                            cmdInsert.Parameters.Add(":analysisRef", analysisRef);
                                            cmdInsert.Parameters.Add(":channelRef", externalWaterReport.Channel.DatabaseId);
                                            cmdInsert.Parameters.Add(":channelType", DatabaseHelper.GetChannelType(externalWaterReport.Channel));
                                            // Amount goes through DoubleToLong, the inverse of the
                                            // LongToDouble used when reading.
                                            cmdInsert.Parameters.Add(":amount", DatabaseHelper.DoubleToLong(externalWaterReport.Amount));
                                            cmdInsert.Parameters.Add(":state", (byte)externalWaterReport.State);
                                            cmdInsert.Parameters.Add(":dataIntegrity", (byte)externalWaterReport.DataIntegrity);
                                            cmdInsert.Parameters.Add(":crc", checkSumExt);

                                            cmdInsert.ExecuteNonQuery();
                                            // With one insert both comparisons succeed, so
                                            // idLowest and idHighest both become analysisRef.
                                            if (idLowest < analysisRef)
                                            {
                                                idLowest = analysisRef;
                                            }

                                            if (analysisRef < idHighest)
                                            {
                                                idHighest = analysisRef;
                                            }
                                        }
                                    }
                                }

                                // One commit covers the analysis id, the lock and any insert; it
                                // also runs when nothing was inserted.
                                transaction.Commit();
                            }
                            catch (OracleException exc)
                            {
                                // Rollback undoes everything done in this transaction, including
                                // the work of GetAnalysisId and any insert.
                                transaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, exc);
                            }
                        }
                    }
                }
                catch (OracleException exc)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, exc);
                }
                catch (InvalidOperationException exc)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, exc);
                }
            }

            // idHighest is reduced by one: an insert under analysisRef 42 passes 41 and 42; a
            // skipped duplicate passes long.MaxValue - 1 and -1.
            return new DatabaseIdInfo(idHighest - 1, idLowest);
        }

        public DatabaseResultList<IExternalWaterReport> GetExternalWaterReports(IChannel channel, long reportStopId, int maxResults)
        {
            // Stop-id path: period is null and kind unused, which the helper accepts only because
            // both reportStopId and maxResults are set.
            return SelectExternalWaterReports(channel, null, default(AnalysisType), false, reportStopId, maxResults);
        }

        public DatabaseResultList<IExternalWaterReport> GetExternalWaterReports(IChannel channel, IPeriod period)
        {
            // Period query without a kind filter; default(AnalysisType) is ignored because
            // isKindAvailable is false.
            return SelectExternalWaterReports(channel, period, default(AnalysisType), false, null, null);
        }

        public DatabaseResultList<IExternalWaterReport> GetExternalWaterReports(IChannel channel, IPeriod period, AnalysisType kind)
        {
            // Period query filtered by kind.
            return SelectExternalWaterReports(channel, period, kind, true, null, null);
        }

        /// <summary>
        /// Same store protocol as StoreIfNewExternalWaterReport, using the waste-water lock,
        /// existence check and insert statements.
        /// </summary>
        public DatabaseIdInfo StoreIfNewWasteWaterReport(long configurationId, IWasteWaterReport wasteWaterReport)
        {
            long idLowest = -1;
            long idHighest = long.MaxValue;
            if (wasteWaterReport == null)
            {
                throw new ArgumentNullException("wasteWaterReport");
            }

            // Computed from the report as given, before any database work; it serves as both a
            // duplicate-check key and the stored crc.
            int checkSumExt = Checksum.CalculateChecksum(wasteWaterReport);

            using (var dbConnection = _factory.Create(true))
            {
                try
                {
                    var connection = dbConnection.Open();

                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        // Resolved before the lock and inside the transaction, so a later rollback
                        // also undoes it.
                        var analysisRef = GetAnalysisId(connection, transaction,
                            configurationId,
                            wasteWaterReport.StartTime, wasteWaterReport.StartTimeOffset,
                            wasteWaterReport.StopTime, wasteWaterReport.StopTimeOffset,
                            wasteWaterReport.AnalysisKind, wasteWaterReport.TimePeriod, wasteWaterReport.IsAdditionalHour);

                        using (OracleCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            try
                            {
                                // The lock runs before the existence check and the insert, within
                                // one transaction, with no parameters yet on the command.
                                command.CommandText = ORResources.Sql_LockWasteWaterReportsTable;
                                command.ExecuteNonQuery();

                                command.CommandText = ORResources.Sql_SelectExistingWasteWaterReport;
                                command.Parameters.Add(":channelRef", wasteWaterReport.Channel.DatabaseId);
                                command.Parameters.Add(":channelType", DatabaseHelper.GetChannelType(wasteWaterReport.Channel));
                                command.Parameters.Add(":analysisRef", analysisRef);
                                command.Parameters.Add(":dataIntegrity", (byte)wasteWaterReport.DataIntegrity);
                                command.Parameters.Add(":crc", checkSumExt);

                                using (var results = new DataSet())
                                {
                                    results.Locale = CultureInfo.InvariantCulture;
                                    using (var dataAdapter = new OracleDataAdapter(command))
                                    {
                                        dataAdapter.Fill(results);
                                    }

                                    // Only an absent or empty result leads to the insert; a match
                                    // leaves the id variables at -1 and long.MaxValue.
                                    if (results.Tables.Count <= 0 || results.Tables[0].Rows.Count <= 0)
                                    {
                                        using (OracleCommand cmdInsert = connection.CreateCommand())
                                        {
                                            cmdInsert.Transaction = transaction;

                                            cmdInsert.CommandText = ORResources.Sql_InsertWasteWaterReport;
                                            cmdInsert.Parameters.Add(":analysisRef", analysisRef);
                                            cmdInsert.Parameters.Add(":channelRef", wasteWaterReport.Channel.DatabaseId);
                                            cmdInsert.Parameters.Add(":channelType", DatabaseHelper.GetChannelType(wasteWaterReport.Channel));
                                            // Min and max become longs via DoubleToLong, and their
                                            // offsets are stored as tick counts, so a two-hour
                                            // offset is written as 72,000,000,000 and read back as
                                            // a TimeSpan.
                                            cmdInsert.Parameters.Add(":minValue", DatabaseHelper.DoubleToLong(wasteWaterReport.Min));
                                            cmdInsert.Parameters.Add(":minTimestamp", wasteWaterReport.MinTimestamp);
                                            cmdInsert.Parameters.Add(":minTimestampOffset", wasteWaterReport.MinTimestampOffset.Ticks);
                                            cmdInsert.Parameters.Add(":maxValue", DatabaseHelper.DoubleToLong(wasteWaterReport.Max));
                                            cmdInsert.Parameters.Add(":maxTimestamp", wasteWaterReport.MaxTimestamp);
                                            cmdInsert.Parameters.Add(":maxTimestampOffset", wasteWaterReport.MaxTimestampOffset.Ticks);
                                            cmdInsert.Parameters.Add(":state", (byte)wasteWaterReport.State);
                                            cmdInsert.Parameters.Add(":dataIntegrity", (byte)wasteWaterReport.DataIntegrity);

                                            cmdInsert.Parameters.Add(":crc", checkSumExt);

                                            cmdInsert.ExecuteNonQuery();
                                            // Both ids become analysisRef after the single insert.
                                            if (idLowest < analysisRef)
                                            {
                                                idLowest = analysisRef;
                                            }

                                            if (analysisRef < idHighest)
                                            {
                                                idHighest = analysisRef;
                                            }
                                        }
                                    }
                                }

                                // Commits the analysis id, the lock and any insert together.
                                transaction.Commit();
                            }
                            catch (OracleException exc)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, exc);
                            }
                        }
                    }
                }
                catch (OracleException exc)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, exc);
                }
                catch (InvalidOperationException exc)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, exc);
                }
            }

            // Returns analysisRef - 1 and analysisRef after an insert, and long.MaxValue - 1 and
            // -1 when a matching row already existed.
            return new DatabaseIdInfo(idHighest - 1, idLowest);
        }

        public DatabaseResultList<IWasteWaterReport> GetWasteWaterReports(IChannel channel, long reportStopId, int maxResults)
        {
            // Stop-id path of SelectWasteWaterReports; period stays null because that branch never
            // reads it.
            return SelectWasteWaterReports(channel, null, default(AnalysisType), false, reportStopId, maxResults);
        }

        public DatabaseResultList<IWasteWaterReport> GetWasteWaterReports(IChannel channel, IPeriod period)
        {
            // Period query without a kind filter.
            return SelectWasteWaterReports(channel, period, default(AnalysisType), false, null, null);
        }

        public DatabaseResultList<IWasteWaterReport> GetWasteWaterReports(IChannel channel, IPeriod period, AnalysisType kind)
        {
            // Period query filtered by kind.
            return SelectWasteWaterReports(channel, period, kind, true, null, null);
        }

        #endregion
    }
}
