/*
 * Reads and stores report rows for digital channels, external water, waste water and alarms on SQL
 * Server, and also looks up device events. Each store method opens a connection from _factory and
 * starts a serializable transaction. On one shared command it resolves an analysis row id through
 * GetAnalysisId and selects by channel or limit settings, analysis id, data integrity and
 * checksum. It inserts only when that select returns no rows. GetDigitalChannelReports maps rows
 * itself and marks those whose stored checksum disagrees with one recomputed from the row, while
 * the other getters forward to shared Select helpers. SQL errors are rolled back where a
 * transaction is open and rethrown as DatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    /// <summary>
    ///     This class is the MSSQL Server implementation of
    ///     <see cref="IMeasurementDatabaseLayer" />
    ///     for storing measured data to the database.
    /// </summary>
    internal partial class SqlServerMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Gets a list of DigitalChannelReports for the same configuration and period.
        /// </summary>
        public DatabaseResultList<IDigitalChannelReport> GetDigitalChannelReports(IChannel digitalChannel, long configurationId,
                                                                                  IPeriod period, AnalysisType analysisType, bool useStopTimeOnly,
                                                                                  int maxResults)
        {
            // Both arguments are dereferenced below (DatabaseId, StartTime, StopTime), so null is
            // rejected before any connection is opened; configurationId and maxResults are passed
            // on unchecked.
            if (digitalChannel == null)
            {
                throw new ArgumentNullException("digitalChannel");
            }

            if (period == null)
            {
                throw new ArgumentNullException("period");
            }

            // The wrapper from _factory is disposed by this using on every exit path, including
            // the return from inside the row loop and any exception.
            using (var connection = _factory.Create(true))
            {
                try
                {
                    SqlConnection newConnection = connection.Open();
                    // This method only reads, so it uses read committed rather than the
                    // serializable level the store methods below need for their check-then-insert.
                    using (SqlTransaction transaction = newConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (SqlCommand command = newConnection.CreateCommand())
                        {
                            // A SqlCommand on a connection with a pending transaction must have
                            // its Transaction set, otherwise executing it throws
                            // InvalidOperationException.
                            command.Transaction = transaction;
                            try
                            {
                                // Both queries receive the same six parameters, so only the SQL
                                // text differs between the two modes.
                                if (useStopTimeOnly)
                                {
                                    command.CommandText = MSResources.Sql_SelectDigitalChannelReportWithKindByStopTimeAndLimit;
                                }
                                else
                                {
                                    command.CommandText = MSResources.Sql_SelectDigitalChannelReportWithKindAndLimit;
                                }
                                command.Parameters.AddWithValue("@maxResults", maxResults);
                                command.Parameters.AddWithValue("@kind", analysisType);
                                command.Parameters.AddWithValue("@digitalChannelRef", digitalChannel.DatabaseId);
                                command.Parameters.AddWithValue("@configurationRef", configurationId);
                                command.Parameters.AddWithValue("@startTime", period.StartTime);
                                command.Parameters.AddWithValue("@stopTime", period.StopTime);
                                using (var dataSet = new DataSet())
                                {
                                    // The invariant locale keeps the DataSet's culture-sensitive
                                    // comparisons and conversions independent of the machine's
                                    // regional settings.
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (var dataAdapter = new SqlDataAdapter(command))
                                    {
                                        dataAdapter.Fill(dataSet);
                                    }

                                    // Committed as soon as Fill has copied the rows into memory;
                                    // the mapping and checksum work below needs no further
                                    // database access.
                                    transaction.Commit();

                                    // If the query yields no result table, control falls out of
                                    // the using blocks to the empty, all-valid result at the end
                                    // of the method.
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        var digitalChannelReports = new List<IDigitalChannelReport>();
                                        // Starts true and turns false once any row fails its
                                        // checksum check; it becomes the second argument of the
                                        // returned result list.
                                        bool noChecksumInvalid = true;

                                        foreach (DataRow row in dataSet.Tables[0].Rows)
                                        {
                                            // Most columns are unboxed with their exact stored
                                            // type (bigint to long, tinyint to byte, int to int,
                                            // float to double), and a column of another type
                                            // throws InvalidCastException, which none of the catch
                                            // blocks here wraps. Duration goes through
                                            // Convert.ToInt64 and so accepts any numeric column.
                                            // Offsets and duration are tick counts: 36000000000
                                            // ticks gives a TimeSpan of one hour.
                                            var currentDigitalChannelReport = new DigitalChannelReport
                                            {
                                                DatabaseId = ((long) row["id"]),
                                                Channel = digitalChannel,
                                                StartTime = ((DateTime) row["startTime"]),
                                                StartTimeOffset = new TimeSpan(((long) row["startTimeOffset"])),
                                                StopTime = ((DateTime) row["stopTime"]),
                                                StopTimeOffset = new TimeSpan(((long) row["stopTimeOffset"])),
                                                AnalysisKind = (AnalysisType) Enum.ToObject(typeof (AnalysisType), (int) row["kind"]),
                                                DataIntegrity =
                                                    ((DataIntegrityType) Enum.ToObject(typeof (DataIntegrityType), ((byte) row["dataIntegrity"]))),
                                                Counter = ((double) row["counterValue"]),
                                                TotalCounter = ((double) row["totalCounterValue"]),
                                                Precision = ((byte) row["precision"]),
                                                CounterState = (StateType) Enum.ToObject(typeof (StateType), ((byte) row["counterState"])),
                                                CounterLimit = (LimitType) Enum.ToObject(typeof (LimitType), ((byte) row["counterLimit"])),
                                                CounterMode = (CounterType) Enum.ToObject(typeof (CounterType), ((byte) row["counterMode"])),
                                                TimePeriod =
                                                    new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
                                            };

                                            // Both variables refer to the same object, so the flag
                                            // and integrity changes made through report also show
                                            // in the entry added to the list.
                                            IDigitalChannelReport report = currentDigitalChannelReport;
                                            // Convert.ToByte accepts any numeric column type for
                                            // flags; DatabaseHelper.IsAdditionalHour derives the
                                            // additional-hour value from that byte.
                                            byte flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                            report.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);
                                            // ----- Check Checksum -----
                                            int currChecksumStored = ((int) row["crc"]);
                                            // The report is fully populated, including
                                            // IsAdditionalHour, before this call, so the
                                            // recomputed checksum sees the same field values that
                                            // were read from the row.
                                            int currChecksumCalced = Checksum.CalculateChecksum(report);
                                            // A row counts as invalid if the checksums differ or
                                            // if its stored integrity already carries the
                                            // checksum-invalid flag. For example, a stored crc of
                                            // 1234 against a recomputed 1240 marks it. Invalid
                                            // rows are still returned, only marked.
                                            if ((currChecksumStored != currChecksumCalced) ||
                                                report.DataIntegrity.IsChecksumInvalid())
                                            {
                                                // OR-ing the flag in keeps every other integrity bit
                                                // that was read from the row.
                                                report.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                                noChecksumInvalid = false;
                                            }
                                            digitalChannelReports.Add(currentDigitalChannelReport);
                                        }

                                        // Holds every row in the order the query returned them,
                                        // together with whether all of them passed the checksum
                                        // check.
                                        return new DatabaseResultList<IDigitalChannelReport>(digitalChannelReports, noChecksumInvalid);
                                    }
                                }
                            }
                            catch (SqlException ex)
                            {
                                // Rolls back before wrapping. The DatabaseException thrown here is
                                // not a SqlException, so the outer catch blocks do not wrap it a
                                // second time.
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // Reached for a SqlException raised outside the inner try, that is while
                    // opening the connection or beginning the transaction.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // An InvalidOperationException, such as one raised by ADO.NET for an invalid
                    // connection state, is wrapped the same way.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }

            // Only reached when the query returned no table. The result is an empty list flagged
            // as fully valid.
            return new DatabaseResultList<IDigitalChannelReport>(new List<IDigitalChannelReport>(), true);
        }

        /// <summary>
        /// Stores one external water report unless a matching row already exists, and returns the
        /// range of analysis ids touched by an insert.
        /// </summary>
        public DatabaseIdInfo StoreIfNewExternalWaterReport(long configurationId, IExternalWaterReport externalWaterReport)
        {
            if (externalWaterReport == null)
            {
                throw new ArgumentNullException("externalWaterReport");
            }

            // Amount is normalized through SqlServerConverter.ConvertDouble and written back onto
            // the caller's object before the checksum is computed, so the crc is calculated from
            // the value that gets stored.
            externalWaterReport.Amount = SqlServerConverter.ConvertDouble(externalWaterReport.Amount);

            // Sentinels that move only when an insert runs. With no insert the method returns
            // DatabaseIdInfo(Int64.MaxValue - 1, -1), whose lower bound exceeds its upper.
            long greatestId = -1;
            long smallestId = Int64.MaxValue;

            // Computed once and used both as part of the duplicate lookup key and as the crc
            // written by the insert.
            int calculatedChecksum = Checksum.CalculateChecksum(externalWaterReport);

            using (var connection = _factory.Create(true))
            {
                try
                {
                    SqlConnection newConnection = connection.Open();
                    // Serializable isolation makes SQL Server hold range locks from the existence
                    // check until commit, so another transaction cannot insert a matching row
                    // between this select and this insert.
                    using (SqlTransaction transaction = newConnection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (SqlCommand command = newConnection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // GetAnalysisId runs on the same command and so inside this
                            // transaction. It is outside the inner try, so a SqlException it
                            // raises gets no explicit Rollback; disposing the uncommitted
                            // transaction rolls it back instead.
                            long analysisId = GetAnalysisId(configurationId,
                                                            externalWaterReport.StartTime, externalWaterReport.StartTimeOffset,
                                                            externalWaterReport.StopTime, externalWaterReport.StopTimeOffset,
                                                            externalWaterReport.AnalysisKind,
                                                            externalWaterReport.TimePeriod, externalWaterReport.IsAdditionalHour,
                                                            command);

                            try
                            {
                                // The command is reused. The lookup parameters added next are also
                                // the key columns of the insert, which only adds @amount and
                                // @state.
                                command.CommandText = MSResources.Sql_SelectExistingExternalWaterReports;

                                command.Parameters.AddWithValue("@channelRef", externalWaterReport.Channel.DatabaseId);
                                // The channel type from DatabaseHelper.GetChannelType is part of
                                // the key, so the same channel DatabaseId under a different
                                // channel type is treated as a different report.
                                command.Parameters.AddWithValue("@channelType", DatabaseHelper.GetChannelType(externalWaterReport.Channel));
                                command.Parameters.AddWithValue("@analysisRef", analysisId);
                                // Integrity and crc are part of the lookup key. A report with
                                // identical timing but a different integrity value or checksum
                                // does not match an existing row and is inserted.
                                command.Parameters.AddWithValue("@dataIntegrity", (byte) externalWaterReport.DataIntegrity);
                                command.Parameters.AddWithValue("@crc", calculatedChecksum);

                                using (var dataSet = new DataSet())
                                {
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (var dataAdapter = new SqlDataAdapter(command))
                                    {
                                        dataAdapter.Fill(dataSet);
                                    }

                                    // No result table, or a table with no rows, means no matching
                                    // report exists yet.
                                    if ((dataSet.Tables.Count <= 0) || (dataSet.Tables[0].Rows.Count <= 0))
                                    {
                                        // Insert new ExternalWater report

                                        command.CommandText = MSResources.Sql_InsertExternalWaterReport;

                                        command.Parameters.AddWithValue("@amount", externalWaterReport.Amount);
                                        command.Parameters.AddWithValue("@state", (byte) externalWaterReport.State);

                                        // The insert is run with ExecuteNonQuery, so the new row's
                                        // own id is not read back, unlike the alarm insert below.
                                        command.ExecuteNonQuery();

                                        // At most one insert happens here, so both bounds become
                                        // analysisId. For example, an analysisId of 57 yields
                                        // DatabaseIdInfo(56, 57).
                                        if (greatestId < analysisId)
                                        {
                                            greatestId = analysisId;
                                        }
                                        if (analysisId < smallestId)
                                        {
                                            smallestId = analysisId;
                                        }
                                    }
                                }

                                // Commits whether or not a row was inserted, which ends the
                                // transaction that covered the lookup.
                                transaction.Commit();
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }

            // Lower bound is one below the smallest inserted analysis id, upper bound is the
            // greatest.
            return new DatabaseIdInfo(smallestId - 1, greatestId);
        }

        public DatabaseResultList<IExternalWaterReport> GetExternalWaterReports
            (IChannel channel, long reportStopId, int maxResults)
        {
            // Paging by stop id: no period, AnalysisType.Invalid with the kind flag false, and
            // reportStopId plus maxResults as the paging values.
            return SelectExternalWaterReports(channel, null, AnalysisType.Invalid, false, reportStopId, maxResults);
        }

        public DatabaseResultList<IExternalWaterReport> GetExternalWaterReports(IChannel channel, IPeriod period)
        {
            // Period query without a kind filter and with null paging values.
            return SelectExternalWaterReports(channel, period, AnalysisType.Invalid, false, null, null);
        }

        public DatabaseResultList<IExternalWaterReport> GetExternalWaterReports(IChannel channel,
                                                                                IPeriod period, AnalysisType kind)
        {
            // The only external water overload that passes true together with a caller-supplied
            // kind.
            return SelectExternalWaterReports(channel, period, kind, true, null, null);
        }

        /// <summary>
        /// Same check-then-insert scheme as the external water store, for a single waste water
        /// report.
        /// </summary>
        public DatabaseIdInfo StoreIfNewWasteWaterReport(long configurationId, IWasteWaterReport wasteWaterReport)
        {
            if (wasteWaterReport == null)
            {
                throw new ArgumentNullException("wasteWaterReport");
            }

            // Min and Max are normalized and written back onto the caller's object before the
            // checksum is taken, so the crc is calculated from the values that get stored.
            wasteWaterReport.Min = SqlServerConverter.ConvertDouble(wasteWaterReport.Min);
            wasteWaterReport.Max = SqlServerConverter.ConvertDouble(wasteWaterReport.Max);

            long greatestId = -1;
            long smallestId = Int64.MaxValue;

            int calculatedChecksum = Checksum.CalculateChecksum(wasteWaterReport);

            using (var connection = _factory.Create(true))
            {
                try
                {
                    SqlConnection newConnection = connection.Open();
                    // Serializable for the same reason as the external water store: the lookup's
                    // range locks stay held until the insert commits.
                    using (SqlTransaction transaction = newConnection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (SqlCommand command = newConnection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            long analysisId = GetAnalysisId(configurationId,
                                                            wasteWaterReport.StartTime, wasteWaterReport.StartTimeOffset,
                                                            wasteWaterReport.StopTime, wasteWaterReport.StopTimeOffset,
                                                            wasteWaterReport.AnalysisKind,
                                                            wasteWaterReport.TimePeriod, wasteWaterReport.IsAdditionalHour,
                                                            command);

                            try
                            {
                                command.CommandText = MSResources.Sql_SelectExistingWasteWaterReport;

                                command.Parameters.AddWithValue("@channelRef", wasteWaterReport.Channel.DatabaseId);
                                command.Parameters.AddWithValue("@channelType", DatabaseHelper.GetChannelType(wasteWaterReport.Channel));
                                command.Parameters.AddWithValue("@analysisRef", analysisId);
                                // Integrity is passed here as the enum value itself, while the
                                // external water lookup casts it to byte first.
                                command.Parameters.AddWithValue("@dataIntegrity", wasteWaterReport.DataIntegrity);
                                command.Parameters.AddWithValue("@crc", calculatedChecksum);

                                using (var dataSet = new DataSet())
                                {
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (var dataAdapter = new SqlDataAdapter(command))
                                    {
                                        dataAdapter.Fill(dataSet);
                                    }

                                    // No matching row means the report is new. The lookup
                                    // parameters stay attached and are reused as insert columns.
                                    if ((dataSet.Tables.Count <= 0) || (dataSet.Tables[0].Rows.Count <= 0))
                                    {
                                        // Insert new WasteWater report

                                        command.CommandText = MSResources.Sql_InsertWasteWaterReport;

                                        // The insert adds min and max with their timestamps.
                                        // Offsets are stored as tick counts, the same form the
                                        // digital channel reader turns back into TimeSpan values.
                                        command.Parameters.AddWithValue("@minValue", wasteWaterReport.Min);
                                        command.Parameters.AddWithValue("@minTimestamp", wasteWaterReport.MinTimestamp);
                                        command.Parameters.AddWithValue("@minTimestampOffset",
                                                                        wasteWaterReport.MinTimestampOffset.Ticks);
                                        command.Parameters.AddWithValue("@maxValue", wasteWaterReport.Max);
                                        command.Parameters.AddWithValue("@maxTimestamp", wasteWaterReport.MaxTimestamp);
                                        command.Parameters.AddWithValue("@maxTimestampOffset",
                                                                        wasteWaterReport.MaxTimestampOffset.Ticks);
                                        command.Parameters.AddWithValue("@state", (byte) wasteWaterReport.State);

                                        command.ExecuteNonQuery();

                                        // As in the external water store, a single insert sets
                                        // both bounds to analysisId.
                                        if (greatestId < analysisId)
                                        {
                                            greatestId = analysisId;
                                        }
                                        if (analysisId < smallestId)
                                        {
                                            smallestId = analysisId;
                                        }
                                    }
                                    // This commit sits inside the DataSet block but still runs
                                    // exactly once, whether or not the insert happened.
                                    transaction.Commit();
                                }
                            }
                            catch (SqlException ex)
                            {
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }

            // Same range rule as the external water store, including the sentinel result when
            // nothing was inserted.
            return new DatabaseIdInfo(smallestId - 1, greatestId);
        }

        public DatabaseResultList<IWasteWaterReport> GetWasteWaterReports(IChannel channel,
                                                                          long reportStopId, int maxResults)
        {
            return SelectWasteWaterReports(channel, null, AnalysisType.Invalid, false, reportStopId, maxResults);
        }

        public DatabaseResultList<IWasteWaterReport> GetWasteWaterReports(IChannel channel, IPeriod period)
        {
            return SelectWasteWaterReports(channel, period, AnalysisType.Invalid, false, null, null);
        }

        public DatabaseResultList<IWasteWaterReport> GetWasteWaterReports(IChannel channel,
                                                                          IPeriod period,
                                                                          AnalysisType kind)
        {
            return SelectWasteWaterReports(channel, period, kind, true, null, null);
        }

        /// <summary>
        /// Stores a batch of alarm reports under one serializable transaction, inserting each
        /// report that has no matching row and skipping the rest.
        /// </summary>
        public DatabaseIdInfo StoreIfNewAlarmReports(long configurationId,
                                                     IList<IAlarmReport> alarmReports)
        {
            // The bounds track only inserted reports. For example, inserts at analysis ids 12 and
            // 9 plus a skipped duplicate at 3 give DatabaseIdInfo(8, 12).
            long greatestId = -1;
            long smallestId = Int64.MaxValue;

            // An empty list opens and commits an empty transaction and returns the untouched
            // sentinels.
            if (alarmReports == null)
            {
                throw new ArgumentNullException("alarmReports");
            }

            using (var connection = _factory.Create(true))
            {
                try
                {
                    SqlConnection newConnection = connection.Open();
                    using (SqlTransaction transaction = newConnection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        // Unlike the water stores, this try also covers GetAnalysisId, so a
                        // SqlException from it triggers the explicit Rollback too.
                        try
                        {
                            using (SqlCommand command = newConnection.CreateCommand())
                            {
                                command.Transaction = transaction;
                                foreach (IAlarmReport alarmReport in alarmReports)
                                {
                                    // Resolved per report on the shared command, before its
                                    // parameters are cleared for this report's lookup.
                                    long analysisId = GetAnalysisId(
                                        configurationId,
                                        alarmReport.StartTime, alarmReport.StartTimeOffset,
                                        alarmReport.StopTime, alarmReport.StopTimeOffset, alarmReport.AnalysisKind,
                                        alarmReport.TimePeriod, alarmReport.IsAdditionalHour,
                                        command);

                                    // Get checksum
                                    var calculatedChecksum = Checksum.CalculateChecksum(alarmReport);

                                    command.CommandText = MSResources.Sql_SelectExistingAlarmReports;

                                    // Needed because the command is reused across iterations:
                                    // without clearing, adding @analysisRef again would leave two
                                    // parameters with the same name from the previous report.
                                    command.Parameters.Clear();
                                    // Alarms are keyed by their limit settings row rather than by
                                    // a channel and channel type.
                                    command.Parameters.AddWithValue("@limitSettingsRef", alarmReport.Limit.DatabaseId);
                                    command.Parameters.AddWithValue("@analysisRef", analysisId);
                                    command.Parameters.AddWithValue("@dataIntegrity", alarmReport.DataIntegrity);
                                    command.Parameters.AddWithValue("@crc", calculatedChecksum);

                                    using (var dataSet = new DataSet())
                                    {
                                        dataSet.Locale = CultureInfo.InvariantCulture;
                                        using (var dataAdapter = new SqlDataAdapter(command))
                                        {
                                            dataAdapter.Fill(dataSet);
                                        }

                                        if ((dataSet.Tables.Count <= 0) || (dataSet.Tables[0].Rows.Count <= 0))
                                        {
                                            // Insert new alarm report

                                            command.CommandText = MSResources.Sql_InsertAlarmReport;

                                            // Failure count and duration are insert-only columns
                                            // and are cast to long. They are not part of the
                                            // lookup, so a report differing only in them counts as
                                            // existing.
                                            command.Parameters.AddWithValue("@limitFailureCount",
                                                                            (long) alarmReport.FailureCount);
                                            command.Parameters.AddWithValue("@limitFailureDuration",
                                                                            (long) alarmReport.FailureDuration);

                                            // The insert returns the new id as a boxed decimal, so
                                            // it is unboxed as decimal and then converted, because
                                            // unboxing straight to Int64 would throw
                                            // InvalidCastException. Skipped duplicates keep
                                            // whatever DatabaseId they already had.
                                            alarmReport.DatabaseId = (Int64) (decimal) command.ExecuteScalar();

                                            if (greatestId < analysisId)
                                            {
                                                greatestId = analysisId;
                                            }
                                            if (analysisId < smallestId)
                                            {
                                                smallestId = analysisId;
                                            }
                                        }
                                    }
                                }

                                // One commit after the loop. A SqlException in any iteration rolls
                                // back every insert made earlier in the batch.
                                transaction.Commit();
                            }
                        }
                        catch (SqlException ex)
                        {
                            transaction.Rollback();
                            throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                        }
                    }
                }
                catch (SqlException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }

            // Range of analysis ids over all inserts of the batch, computed as in the
            // single-report stores.
            return new DatabaseIdInfo(smallestId - 1, greatestId);
        }

        public DatabaseResultList<IAlarmReport> GetAlarmReports
            (IConfiguration configuration, long reportStopId, int maxResults)
        {
            // Alarm reports are selected per configuration rather than per channel. This overload
            // pages by stop id with no period and no kind filter.
            return SelectAlarmReports(configuration, null, AnalysisType.Invalid, false, reportStopId, maxResults);
        }

        public DatabaseResultList<IAlarmReport> GetAlarmReports(IConfiguration configuration, IPeriod period)
        {
            // Period query over the configuration without a kind filter.
            return SelectAlarmReports(configuration, period, AnalysisType.Invalid, false, null, null);
        }

        public DatabaseResultList<IAlarmReport> GetAlarmReports(IConfiguration configuration, IPeriod period,
                                                                AnalysisType kind)
        {
            // The only alarm overload that turns the kind filter on.
            return SelectAlarmReports(configuration, period, kind, true, null, null);
        }

        /// <summary>
        /// Only a configuration id is given, so a Configuration carrying just that DatabaseId is
        /// built for GetDeviceEventsInternal. That method receives null as its second argument, and
        /// eventStopId and maxResults page the result.
        /// </summary>
        public DatabaseResultList<IDeviceEvent> GetDeviceEvents(long configDatabaseId, long eventStopId, int maxResults)
        {
            var configuration = new Configuration
                {
                    DatabaseId = configDatabaseId,
                };
            return GetDeviceEventsInternal(configuration, null, eventStopId, maxResults);
        }
    }
}
