/*
 * Reads digital channel reports, and stores or reads external water and waste water reports for a
 * channel. The digital query and both store methods get a connection from _factory, do their work
 * inside one transaction, and wrap driver and invalid-operation failures in DatabaseException,
 * rolling back first when the failure happens inside the command block. Each store method computes
 * the report checksum and resolves an analysis id with GetAnalysisId. It then looks for an
 * identical stored report and inserts only if none matches, returning the analysis id as a
 * DatabaseIdInfo interval. The read overloads all delegate to SelectExternalWaterReports or
 * SelectWasteWaterReports.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Npgsql;
using System.Data;
using System.Globalization;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    internal partial class PostgreMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Get last RECEIVED channel digital reports.
        /// </summary>
        /// <param name="digitalChannel">Digital counter channel.</param>
        /// <param name="configurationId">Device configuration.</param>
        /// <param name="period">Selected time period.</param>
        /// <param name="analysisType">Analysis type.</param>
        /// <param name="useStopTimeOnly">True if matching only stop time with report.</param>
        /// <param name="maxResults">Limit search results.</param>
        /// <returns>
        ///  Returns empty list if none found otherwise reports
        /// </returns>
        public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel,
            long configurationId, IPeriod period, AnalysisType analysisType, bool useStopTimeOnly, int maxResults)
        {
            using (DatabaseConnection<NpgsqlConnection> db = _factory.Create(observeOpenedConnection: true))
            {
                try
                {
                    NpgsqlConnection conn = db.Open();
                    // A single select runs under read committed, so it sees the rows committed
                    // before it starts.
                    using (NpgsqlTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            try
                            {
                                // The choice between the two stored SQL texts is the only thing
                                // useStopTimeOnly affects. Both texts are bound with the same six
                                // parameters below.
                                if (useStopTimeOnly)
                                {
                                    cmd.CommandText = PGResources.Sql_SelectDigitalChannelReportWithKindByStopTimeAndLimit;
                                }
                                else
                                {
                                    cmd.CommandText = PGResources.Sql_SelectDigitalChannelReportWithKindAndLimit;
                                }
                                // The analysis kind is bound as a byte, while the kind column is
                                // read back as an int further down.
                                cmd.Parameters.AddWithValue("@kind", (byte)analysisType);
                                // digitalChannel and period are dereferenced without a null check.
                                // A null for either throws inside the try before the query runs.
                                cmd.Parameters.AddWithValue("@digitalChannelRef", digitalChannel.DatabaseId);
                                cmd.Parameters.AddWithValue("@configurationRef", configurationId);
                                cmd.Parameters.AddWithValue("@startTime", period.StartTime);
                                cmd.Parameters.AddWithValue("@stopTime", period.StopTime);
                                cmd.Parameters.AddWithValue("@maxResults", maxResults);
                                using (DataSet dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
                                {
                                    using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd))
                                    {
                                        da.Fill(dataSet);
                                    }
                                    // After Fill, the rows are held in memory, so the transaction
                                    // is committed before any row is mapped.
                                    transaction.Commit();

                                    // A returned table, even an empty one, produces a list here. A
                                    // result with no table falls through to the empty list at the
                                    // end.
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        var dcrList = new List<IDigitalChannelReport>();
                                        bool isReportValid = true;
                                        foreach (DataRow row in dataSet.Tables[0].Rows)
                                        {
                                            // Offsets and duration are stored as ticks, and the
                                            // counters are longs converted back with
                                            // DatabaseHelper.LongToDouble. The enum columns pass
                                            // through Convert.ToByte before Enum.ToObject, while
                                            // kind must be an integer column.
                                            var report = new DigitalChannelReport
                                            {
                                                DatabaseId = (long)row["id"],
                                                Channel = digitalChannel,

                                                StartTime = (DateTime)row["startTime"],
                                                StartTimeOffset = new TimeSpan((long)row["startTimeOffset"]),
                                                StopTime = (DateTime)row["stopTime"],
                                                StopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]),

                                                AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), (int)row["kind"]),
                                                DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture)),

                                                Counter = DatabaseHelper.LongToDouble((long)row["counterValue"]),
                                                TotalCounter = DatabaseHelper.LongToDouble((long)row["totalCounterValue"]),
                                                Precision = Convert.ToByte(row["precision"], CultureInfo.InvariantCulture),

                                                CounterState = (StateType)Enum.ToObject(typeof(StateType), Convert.ToByte(row["counterState"], CultureInfo.InvariantCulture)),
                                                CounterLimit = (LimitType)Enum.ToObject(typeof(LimitType), Convert.ToByte(row["counterLimit"], CultureInfo.InvariantCulture)),
                                                CounterMode = (CounterType)Enum.ToObject(typeof(CounterType), Convert.ToByte(row["counterMode"], CultureInfo.InvariantCulture)),

                                                TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
                                            };
                                            // IsAdditionalHour is set before the checksum is
                                            // recomputed, so the recomputation sees the finished
                                            // report.
                                            byte flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                            report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);
                                            
                                            int crcFromDb = (int)row["crc"];
                                            int crcComputed = Checksum.CalculateChecksum(report);
                                            // A report is flagged either on a checksum mismatch or
                                            // when its stored integrity already reports an invalid
                                            // checksum.
                                            if (crcFromDb != crcComputed || report.DataIntegrity.IsChecksumInvalid())
                                            {
                                                // Reports are marked with InvalidReport, whereas
                                                // batches get WarningChecksumNotFlag. Flagged
                                                // reports stay in the list, and a single one turns
                                                // the whole result invalid.
                                                report.DataIntegrity |= DataIntegrityType.InvalidReport;
                                                isReportValid = false;
                                            }

                                            dcrList.Add(report);
                                        }
                                        // For example, three rows with one mismatch return all
                                        // three reports together with a validity of false.
                                        return new DatabaseResultList<IDigitalChannelReport>(dcrList, isReportValid);
                                    }
                                }
                            }
                            catch (NpgsqlException e)
                            {
                                // The rollback comes first, so the transaction is not left open
                                // while the DatabaseException propagates.
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                        }
                    }
                }
                catch (NpgsqlException e)
                {
                    // Catches driver errors from opening the connection or beginning the
                    // transaction, where no rollback is possible.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
                catch (InvalidOperationException e)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
            }
            // Reached only when the fill produced no table, and returns an empty list marked
            // valid.
            return new DatabaseResultList<IDigitalChannelReport>(new List<IDigitalChannelReport>(), true);
        }


        /// <summary>
        /// Store external water report if not exists.
        /// </summary>
        /// <param name="configurationId">Device configuration.</param>
        /// <param name="externalWaterReport">External water report.</param>
        public DatabaseIdInfo StoreIfNewExternalWaterReport(long configurationId, IExternalWaterReport externalWaterReport)
        {
            // The starting bounds are chosen so that any non-negative analysis id replaces both;
            // after one insert, minId and maxId are equal.
            long maxId = -1;
            long minId = Int64.MaxValue;

            if (externalWaterReport == null)
            {
                throw new ArgumentNullException("externalWaterReport");
            }

            // The checksum is computed once, before any database work. It is used both to look for
            // an identical stored report and as the crc of a newly inserted one.
            int crc = Checksum.CalculateChecksum(externalWaterReport);

            using (DatabaseConnection<NpgsqlConnection> db = _factory.Create(observeOpenedConnection: true))
            {
                try
                {
                    NpgsqlConnection conn = db.Open();
                    // Serializable isolation makes the lookup and the insert behave as if no other
                    // transaction interleaved. PostgreSQL may abort one of two conflicting
                    // concurrent storers with a serialization failure, which arrives as a driver
                    // exception and leaves this method as DatabaseException.
                    using (NpgsqlTransaction transaction = conn.BeginTransaction(IsolationLevel.Serializable))
                    {
                        // GetAnalysisId runs inside the same transaction and outside the inner
                        // try. It takes the report's times, offsets, kind, duration and
                        // additional-hour flag, and returns the analysis id that the lookup and
                        // the insert both reference.
                        long analysisId = GetAnalysisId(conn, transaction, configurationId, externalWaterReport.StartTime, externalWaterReport.StartTimeOffset,
                                                            externalWaterReport.StopTime, externalWaterReport.StopTimeOffset,
                                                            externalWaterReport.AnalysisKind, externalWaterReport.TimePeriod,
                                                            externalWaterReport.IsAdditionalHour);

                        using (NpgsqlCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;

                            try
                            {
                                //------------------------------------------------------------------
                                // Check if report already exists
                                //------------------------------------------------------------------
                                cmd.CommandText = PGResources.Sql_SelectExistingExternalWaterReports;

                                // Channel must be non-null. A stored report matches only if the
                                // channel, channel type, analysis id, integrity and checksum are
                                // all equal, so the same content with a different integrity value
                                // is inserted again.
                                cmd.Parameters.AddWithValue("@channelRef", externalWaterReport.Channel.DatabaseId);
                                cmd.Parameters.AddWithValue("@channelType", DatabaseHelper.GetChannelType(externalWaterReport.Channel));
                                cmd.Parameters.AddWithValue("@analysisRef", analysisId);
                                cmd.Parameters.AddWithValue("@dataIntegrity", (byte)externalWaterReport.DataIntegrity);
                                cmd.Parameters.AddWithValue("@crc", crc);
                                using (DataSet dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
                                {
                                    using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd))
                                    {
                                        da.Fill(dataSet);
                                    }

                                    //------------------------------------------------------------------
                                    // If not exists, insert and get the new report
                                    //------------------------------------------------------------------
                                    if ((dataSet.Tables.Count <= 0) || (dataSet.Tables[0].Rows.Count <= 0))
                                    {
                                        // The insert command is created on the same connection and
                                        // enlisted in the serializable transaction. The new row is
                                        // therefore committed or rolled back together with the
                                        // lookup.
                                        NpgsqlCommand cmdInsert = conn.CreateCommand();
                                        cmdInsert.Transaction = transaction;
                                        cmdInsert.CommandText = PGResources.Sql_InsertExternalWaterReport;
                                        cmdInsert.Parameters.AddWithValue("@channelRef", externalWaterReport.Channel.DatabaseId);
                                        cmdInsert.Parameters.AddWithValue("@analysisRef", analysisId);
                                        cmdInsert.Parameters.AddWithValue("@channelType", DatabaseHelper.GetChannelType(externalWaterReport.Channel));
                                        // Amount is stored as a long through
                                        // DatabaseHelper.DoubleToLong; elsewhere in this class,
                                        // stored longs are turned back into doubles with
                                        // LongToDouble.
                                        cmdInsert.Parameters.AddWithValue("@amount", DatabaseHelper.DoubleToLong(externalWaterReport.Amount));
                                        cmdInsert.Parameters.AddWithValue("@state", (byte)externalWaterReport.State);
                                        cmdInsert.Parameters.AddWithValue("@dataIntegrity", (byte)externalWaterReport.DataIntegrity);
                                        cmdInsert.Parameters.AddWithValue("@crc", crc);
                                        cmdInsert.ExecuteNonQuery();

                                        // Only the single analysisId can move the bounds, so one
                                        // insert makes minId and maxId both equal to it.
                                        if (maxId < analysisId)
                                            maxId = analysisId;

                                        if (analysisId < minId)
                                            minId = analysisId;
                                    }
                                }

                                // The commit also runs when no row was inserted, ending the
                                // serializable transaction after the lookup alone.
                                transaction.Commit();
                            }
                            catch (NpgsqlException e)
                            {
                                transaction.Rollback();
                                // The rollback also undoes any analysis row that GetAnalysisId
                                // created inside this transaction.
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                        }
                    }
                }
                catch (NpgsqlException e)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
                catch (InvalidOperationException e)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
            }
            // Returns the interval (minId - 1, maxId). If analysisId 42 was inserted this is (41,
            // 42). If an identical report already existed, the starting values give
            // (Int64.MaxValue - 1, -1), with the lower bound above the upper one.
            return new DatabaseIdInfo(minId - 1, maxId);
        }

        /// <summary>
        /// Get latest added external water reports after specified id. Can be used to get latest reports after last time updated.
        /// </summary>
        /// <param name="channel">Channel.</param>
        /// <param name="reportStopId">Report stop id.</param>
        /// <param name="maxResults">Limit search results.</param>
        /// <returns>
        /// Returns empty list if none found otherwise reports.
        /// </returns>
        public DatabaseResultList<IExternalWaterReport> GetExternalWaterReports(IChannel channel, long reportStopId, int maxResults)
        {
            // This is the only external overload that passes a stop id and a row limit. It sends a
            // null period and isKindAvailable false.
            return SelectExternalWaterReports(channel, null, AnalysisType.Minor, isKindAvailable: false, reportStopId: reportStopId, maxResults: maxResults);
        }

        /// <summary>
        /// Get external water reports within specified period.
        /// </summary>
        /// <param name="channel">Channel.</param>
        /// <param name="period">Period.</param>
        /// <returns>
        /// Returns empty list if none found otherwise reports.
        /// Primary sorted by StopTime in ascending order.
        /// </returns>
        public DatabaseResultList<IExternalWaterReport> GetExternalWaterReports(IChannel channel, IPeriod period)
        {
            // Period overload without kind: AnalysisType.Minor is passed with isKindAvailable
            // false, and no stop id or limit.
            return SelectExternalWaterReports(channel, period, AnalysisType.Minor, isKindAvailable: false, reportStopId: null, maxResults: null);
        }

        /// <summary>
        /// Get external water reports with specified period and analysis kind.
        /// </summary>
        /// <param name="channel">Channel.</param>
        /// <param name="period">Period.</param>
        /// <param name="kind">Analysis kind.</param>
        /// <returns>
        /// Returns empty list if none found otherwise reports.
        /// Primary sorted by StopTime in ascending order.
        /// </returns>
        public DatabaseResultList<IExternalWaterReport> GetExternalWaterReports(IChannel channel, IPeriod period, AnalysisType kind)
        {
            // Only this overload passes isKindAvailable true together with the caller's kind; the
            // other two pass Minor with the flag false.
            return SelectExternalWaterReports(channel, period, kind, isKindAvailable: true, reportStopId: null, maxResults: null);
        }

        /// <summary>
        /// Store waste water report if not exists and return intervals. Check for valid database id.
        /// </summary>
        /// <param name="configurationId">Device configuration</param>
        /// <param name="wasteWaterReport">Waste water report.</param>
        /// <returns>Inserted item interval.</returns>
        public DatabaseIdInfo StoreIfNewWasteWaterReport(long configurationId, IWasteWaterReport wasteWaterReport)
        {
            // The bounds start as in the external store, so one insert sets both to analysisId.
            long maxId = -1;
            long minId = Int64.MaxValue;

            if (wasteWaterReport == null)
            {
                throw new ArgumentNullException("wasteWaterReport");
            }

            // The waste water checksum is computed before the connection opens, and it serves both
            // the duplicate lookup and the stored crc.
            int crc = Checksum.CalculateChecksum(wasteWaterReport);

            using (DatabaseConnection<NpgsqlConnection> db = _factory.Create(observeOpenedConnection: true))
            {
                try
                {
                    NpgsqlConnection conn = db.Open();
                    // Serializable isolation, as in the external store, keeps the existence check
                    // and the insert together as one unit.
                    using (NpgsqlTransaction transaction = conn.BeginTransaction(IsolationLevel.Serializable))
                    {
                        // The analysis id is resolved inside the transaction from the report's
                        // period fields, before the lookup uses it.
                        long analysisId = GetAnalysisId(conn, transaction, configurationId, wasteWaterReport.StartTime, wasteWaterReport.StartTimeOffset,
                                                            wasteWaterReport.StopTime, wasteWaterReport.StopTimeOffset,
                                                            wasteWaterReport.AnalysisKind, wasteWaterReport.TimePeriod,
                                                            wasteWaterReport.IsAdditionalHour);

                        using (NpgsqlCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;

                            try
                            {
                                //------------------------------------------------------------------
                                // Check if report already exists
                                //------------------------------------------------------------------
                                cmd.CommandText = PGResources.Sql_SelectExistingWasteWaterReport;

                                // A match requires the same channel, channel type, analysis id,
                                // integrity and checksum. Channel must be non-null here.
                                cmd.Parameters.AddWithValue("@channelRef", wasteWaterReport.Channel.DatabaseId);
                                cmd.Parameters.AddWithValue("@channelType", DatabaseHelper.GetChannelType(wasteWaterReport.Channel));
                                cmd.Parameters.AddWithValue("@analysisRef", analysisId);
                                cmd.Parameters.AddWithValue("@dataIntegrity", (byte)wasteWaterReport.DataIntegrity);
                                cmd.Parameters.AddWithValue("@crc", crc);
                                using (DataSet dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
                                {
                                    using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd))
                                    {
                                        da.Fill(dataSet);
                                    }

                                    //------------------------------------------------------------------
                                    // If not exists, insert and get the new report
                                    //------------------------------------------------------------------
                                    if ((dataSet.Tables.Count <= 0) || (dataSet.Tables[0].Rows.Count <= 0))
                                    {
                                        // The insert is enlisted in the same transaction, so it
                                        // commits or rolls back together with the lookup and the
                                        // analysis row.
                                        NpgsqlCommand cmdInsert = conn.CreateCommand();
                                        cmdInsert.Transaction = transaction;
                                        cmdInsert.CommandText = PGResources.Sql_InsertWasteWaterReport;
                                        cmdInsert.Parameters.AddWithValue("@channelRef", wasteWaterReport.Channel.DatabaseId);
                                        cmdInsert.Parameters.AddWithValue("@analysisRef", analysisId);
                                        cmdInsert.Parameters.AddWithValue("@channelType", DatabaseHelper.GetChannelType(wasteWaterReport.Channel));
                                        // The min and max values pass through DoubleToLong like
                                        // the external amount. Their timestamps are bound as
                                        // DateTime values, and their offsets separately as tick
                                        // counts.
                                        cmdInsert.Parameters.AddWithValue("@minValue", DatabaseHelper.DoubleToLong(wasteWaterReport.Min));
                                        cmdInsert.Parameters.AddWithValue("@minTimestamp", wasteWaterReport.MinTimestamp);
                                        cmdInsert.Parameters.AddWithValue("@maxValue", DatabaseHelper.DoubleToLong(wasteWaterReport.Max));
                                        cmdInsert.Parameters.AddWithValue("@maxTimestamp", wasteWaterReport.MaxTimestamp);
                                        cmdInsert.Parameters.AddWithValue("@state", (byte)wasteWaterReport.State);
                                        cmdInsert.Parameters.AddWithValue("@dataIntegrity", (byte)wasteWaterReport.DataIntegrity);
                                        cmdInsert.Parameters.AddWithValue("@crc", crc);
                                        // Passing Ticks stores each offset as a long; one hour is
                                        // 36000000000 ticks, the same encoding the readers in this
                                        // class turn back into a TimeSpan.
                                        cmdInsert.Parameters.AddWithValue("@minTimestampOffset", wasteWaterReport.MinTimestampOffset.Ticks);
                                        cmdInsert.Parameters.AddWithValue("@maxTimestampOffset", wasteWaterReport.MaxTimestampOffset.Ticks);
                                        cmdInsert.ExecuteNonQuery();

                                        if (maxId < analysisId)
                                            maxId = analysisId;

                                        if (analysisId < minId)
                                            minId = analysisId;
                                    }
                                }

                                // The commit also runs when the report already existed and nothing
                                // was inserted.
                                transaction.Commit();
                            }
                            catch (NpgsqlException e)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                            }
                        }
                    }
                }
                catch (NpgsqlException e)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
                catch (InvalidOperationException e)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
            }
            // Same interval rule as the external store: inserting analysisId 7 gives (6, 7), and
            // skipping the insert gives (Int64.MaxValue - 1, -1).
            return new DatabaseIdInfo(minId - 1, maxId);
        }

        /// <summary>
        /// Get latest received waste water reports after specified stop id. Can be used to get latest reports after last time updated.
        /// </summary>
        /// <param name="channel">Channel.</param>
        /// <param name="reportStopId">Report stop id.</param>
        /// <returns>
        /// Returns empty list if none found otherwise reports.
        /// </returns>
        public DatabaseResultList<IWasteWaterReport> GetWasteWaterReports(IChannel channel, long reportStopId, int maxResults)
        {
            // The stop-id overload: it passes a null period, isKindAvailable false, and the
            // caller's reportStopId and maxResults.
            return SelectWasteWaterReports(channel, null, AnalysisType.Minor, isKindAvailable: false, reportStopId: reportStopId, maxResults: maxResults);
        }

        /// <summary>
        /// Get waste water reports within specified period.
        /// </summary>
        /// <param name="channel">Channel.</param>
        /// <param name="period">Period.</param>
        /// <returns>
        /// Returns empty list if none found otherwise reports.
        /// Primarily sorted by StopTime in ascending order.
        /// </returns>
        public DatabaseResultList<IWasteWaterReport> GetWasteWaterReports(IChannel channel, IPeriod period)
        {
            // Period overload without kind, passing Minor with isKindAvailable false and no stop
            // id or limit.
            return SelectWasteWaterReports(channel, period, AnalysisType.Minor, isKindAvailable: false, reportStopId: null, maxResults: null);
        }

        /// <summary>
        /// Get waste water reports with specified period and analysis kind.
        /// </summary>
        /// <param name="channel">Channel.</param>
        /// <param name="period">Period.</param>
        /// <param name="kind">Analysis kind.</param>
        /// <returns>
        /// Returns empty list if none found otherwise reports.
        /// Primarily sorted by StopTime in ascending order.
        /// </returns>
        public DatabaseResultList<IWasteWaterReport> GetWasteWaterReports(IChannel channel, IPeriod period, AnalysisType kind)
        {
            // The only waste water overload that passes isKindAvailable true along with the
            // caller's kind.
            return SelectWasteWaterReports(channel, period, kind, isKindAvailable: true, reportStopId: null, maxResults: null);
        }
    }
}
