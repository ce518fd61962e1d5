/*
 * Answers, for one configuration, which analysis kinds, report periods, event spans and report
 * time ranges are stored in PostgreSQL. Each public method opens its own connection from _factory
 * and builds one NpgsqlCommand. That command calls either a stored procedure by name or a SQL text
 * from PGResources, and the method turns the returned rows, scalar or output parameters into
 * business entities. Methods that take a channel choose the analog or digital variant of the query
 * from channel.IsAnalog and bind the channel's DatabaseId under a matching parameter name. Values
 * are set by parameter index, so the order of the Add calls must match those indexes. Npgsql
 * failures reach callers as DatabaseException.
 */
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using Common.BusinessEntities.DataConversion;
    using Common.BusinessEntities;
    using Common.BusinessEntities.Database;
    using Common.Interfaces;
    using Common.Interfaces.BusinessEntities;
    using Common.Interfaces.Enums;
    using Npgsql;
    using NpgsqlTypes;
    using Properties;

    #endregion using directives

    internal partial class PostgreMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        #region IDatabaseMeasurementLayer

        /// <see cref="IMeasurementDatabaseLayer.GetAnalysisTypes(long, IPeriod)" />
        public IList<AnalysisType> GetAnalysisTypes(long configurationId, IPeriod period)
        {
            // The period bounds are bound as parameters below, so a null period is rejected before
            // any connection is opened.
            if (period == null)
        throw new ArgumentNullException("period");

    // create command
    using (DatabaseConnection<NpgsqlConnection> conn = _factory.Create(true))
    {
        try
        {
            NpgsqlConnection sqlConn = conn.Open();

            // The read runs inside a ReadCommitted transaction. The command is enlisted in it, it
            // is committed once the DataSet is filled, and it is rolled back if Npgsql fails
            // inside.
            using (NpgsqlTransaction trans = sqlConn.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                // create and initialize sql command with its parameters
                using (NpgsqlCommand sqlCommand = sqlConn.CreateCommand())
                {
                    sqlCommand.Transaction = trans;

                    try
                    {
                        var result = new List<AnalysisType>();
                        // configure sql command
                        sqlCommand.CommandText = @"selectAnalysisKinds";
                        // As a stored procedure call, the values reach selectAnalysisKinds in the
                        // order they are added: configurationRef, startTime, stopTime.
                        sqlCommand.CommandType = CommandType.StoredProcedure;

                        sqlCommand.Parameters.Add(new NpgsqlParameter("configurationRef", NpgsqlDbType.Bigint));
                        sqlCommand.Parameters[0].Value = configurationId;
                        sqlCommand.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
                        sqlCommand.Parameters[1].Value = period.StartTime;
                        sqlCommand.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
                        sqlCommand.Parameters[2].Value = period.StopTime;

                        // create dataset which is filled with values later...
                        using (var ds = new DataSet())
                        {
                            ds.Locale = CultureInfo.InvariantCulture;

                            // dataset is filled with the data 
                            using (var adapter = new NpgsqlDataAdapter(sqlCommand))
                            {
                                // execute the command 
                                adapter.Fill(ds);
                            }

                            // The commit can come before the rows are read because the result is
                            // already held in the DataSet and no more database access follows.
                            trans.Commit();

                            // Tables[0] is read directly, so the procedure must return a result
                            // set. A result set with no rows gives an empty list.
                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                // Each kind value is converted to int and mapped onto AnalysisType
                                // with Enum.ToObject, which does not check that the value is
                                // defined. For example, a kind of 2 becomes (AnalysisType)2 even
                                // if no member has that value.
                                var type = (AnalysisType)Enum.ToObject(typeof (AnalysisType), Convert.ToInt32(row["kind"], CultureInfo.InvariantCulture));
                                result.Add(type);
                            }

                            return result;
                        }
                    }
                    catch (NpgsqlException ex)
                    {
                        // The transaction is rolled back before the Npgsql error is wrapped in a
                        // DatabaseException.
                        trans.Rollback();
                        throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                    }
                }
            }
        }
        catch (NpgsqlException ex)
        {
            // Handles Npgsql failures outside the inner block, such as opening the connection or
            // beginning the transaction.
            throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
        }
    }
        }

        /// <see cref="IMeasurementDatabaseLayer.GetAvailableReportsPeriod(long, IChannel, IPeriod, AnalysisType)" />
        public IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId, IChannel channel, IPeriod maximumPeriod, AnalysisType analysisType)
        {
            // create command
            using (DatabaseConnection<NpgsqlConnection> conn = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConn = conn.Open();

                    // create and initialize sql command with its parameters
                    using (NpgsqlCommand sqlCommand = sqlConn.CreateCommand())
                    {
                        // The query itself is run by the overload that takes the open command.
                        // This wrapper only provides the connection and command lifetimes and
                        // turns Npgsql errors into DatabaseException.
                        return GetAvailableReportsPeriod(configurationId, channel, maximumPeriod, sqlCommand, analysisType);
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <see cref="IMeasurementDatabaseLayer.IsReportDataAvailable(long, IChannel)" />
        public bool IsReportDataAvailable(long configurationDatabaseId, IChannel channel)
        {
            // A null channel is rejected first because its IsAnalog and DatabaseId choose and fill
            // the query.
            if (channel == null)
                throw new ArgumentNullException("channel");

            // create command
            using (DatabaseConnection<NpgsqlConnection> conn = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConn = conn.Open();

                    // create and initialize sql command with its parameters
                    using (NpgsqlCommand sqlCommand = sqlConn.CreateCommand())
                    {
                        // configure sql command
                        sqlCommand.Parameters.Add(new NpgsqlParameter("configurationRef", NpgsqlDbType.Bigint));
                        // configurationRef is always parameter 0 and the channel reference is
                        // parameter 1, whichever branch runs.
                        sqlCommand.Parameters[0].Value = configurationDatabaseId;

                        // Analog and digital channels use different SQL statements, so both the
                        // command text and the name of the channel parameter depend on IsAnalog.
                        if (channel.IsAnalog)
                        {
                            sqlCommand.CommandText = PGResources.Sql_ExistsAnalogChannelReport;
                            sqlCommand.Parameters.Add(new NpgsqlParameter("@analogChannelRef", NpgsqlDbType.Bigint));
                            sqlCommand.Parameters[1].Value = channel.DatabaseId;
                        }
                        else
                        {
                            sqlCommand.CommandText = PGResources.Sql_ExistsDigitalChannelReport;
                            sqlCommand.Parameters.Add(new NpgsqlParameter("@digitalChannelRef", NpgsqlDbType.Bigint));
                            sqlCommand.Parameters[1].Value = channel.DatabaseId;
                        }

                        // execute the command 
                        Object obj = sqlCommand.ExecuteScalar();

                        // The scalar is read as a boolean: a null result gives false, a number is
                        // true when it is not zero, and a boolean is used as it is.
                        return Convert.ToBoolean(obj, CultureInfo.InvariantCulture);
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <see cref="IMeasurementDatabaseLayer.IsReportDataAvailable(long, IChannel, IPeriod, AnalysisType)" />
        public bool IsReportDataAvailable(long configurationDatabaseId, IChannel channel, IPeriod period, AnalysisType analysisType)
        {
            // Both arguments are needed before connecting: the channel chooses the statement and
            // the period supplies its time bounds.
            if (channel == null)
                throw new ArgumentNullException("channel");
            if (period == null)
                throw new ArgumentNullException("period");

            // create command
            using (DatabaseConnection<NpgsqlConnection> conn = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConn = conn.Open();

                    // create and initialize sql command with its parameters
                    using (NpgsqlCommand sqlCommand = sqlConn.CreateCommand())
                    {
                        // configure sql command
                        sqlCommand.Parameters.Add(new NpgsqlParameter("configurationRef", NpgsqlDbType.Bigint));
                        sqlCommand.Parameters[0].Value = configurationDatabaseId;

                        // The same analog/digital split as the channel-only overload, but with
                        // statements that also filter by time and kind.
                        if (channel.IsAnalog)
                        {
                            sqlCommand.CommandText = PGResources.SqlIsAnalogChannelReportAvailable;
                            sqlCommand.Parameters.Add(new NpgsqlParameter("@analogChannelRef", NpgsqlDbType.Bigint));
                            sqlCommand.Parameters[1].Value = channel.DatabaseId;
                        }
                        else
                        {
                            sqlCommand.CommandText = PGResources.SqlIsDigitalChannelReportAvailable;
                            sqlCommand.Parameters.Add(new NpgsqlParameter("@digitalChannelRef", NpgsqlDbType.Bigint));
                            sqlCommand.Parameters[1].Value = channel.DatabaseId;
                        }

                        // The time bounds and the kind follow the channel reference at indexes 2,
                        // 3 and 4. The kind is cast to short for the smallint parameter, so an
                        // AnalysisType value of 3 is bound as 3.
                        sqlCommand.Parameters.Add(new NpgsqlParameter("@startTime", NpgsqlDbType.Timestamp));
                        sqlCommand.Parameters[2].Value = period.StartTime;
                        sqlCommand.Parameters.Add(new NpgsqlParameter("@stopTime", NpgsqlDbType.Timestamp));
                        sqlCommand.Parameters[3].Value = period.StopTime;
                        sqlCommand.Parameters.Add(new NpgsqlParameter("@kind", NpgsqlDbType.Smallint));
                        sqlCommand.Parameters[4].Value = (short)analysisType;

                        // execute the command 
                        Object obj = sqlCommand.ExecuteScalar();

                        // Converted as in the channel-only overload, so a null scalar also reads
                        // as false here.
                        return Convert.ToBoolean(obj, CultureInfo.InvariantCulture);
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <see cref="IMeasurementDatabaseLayer.GetAvailableReportsRange(long, IChannel, IPeriod, AnalysisType)" />
        public IMeasurementRangeInfo GetAvailableReportsRange(long configurationId, IChannel channel, IPeriod maximumPeriod, AnalysisType analysisType)
        {
            // Both arguments are dereferenced below: channel to choose the procedure and
            // maximumPeriod for the bounds and the fallback result.
            if (channel == null)
                throw new ArgumentNullException("channel");
            if (maximumPeriod == null)
                throw new ArgumentNullException("maximumPeriod");

            // create command
            using (DatabaseConnection<NpgsqlConnection> conn = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConn = conn.Open();

                    // create and initialize sql command with its parameters
                    using (NpgsqlCommand sqlCommand = sqlConn.CreateCommand())
                    {
                        // configure sql command
                        sqlCommand.CommandType = CommandType.StoredProcedure;
                        // The new command starts with no parameters, so the positional indexes
                        // below begin at 0.
                        sqlCommand.Parameters.Clear();

                        sqlCommand.Parameters.Add(new NpgsqlParameter("configurationRef", NpgsqlDbType.Bigint));
                        sqlCommand.Parameters[0].Value = configurationId;

                        // Analog and digital channels call different min/max procedures with a
                        // differently named channel parameter at index 1.
                        if (channel.IsAnalog)
                        {
                            sqlCommand.CommandText = @"selectMinMaxAnalogChannelReportByAnalysisType";
                            sqlCommand.Parameters.Add(new NpgsqlParameter("analogChannelRef", NpgsqlDbType.Bigint));
                            sqlCommand.Parameters[1].Value = channel.DatabaseId;
                        }
                        else
                        {
                            sqlCommand.CommandText = @"selectMinMaxDigitalChannelReportByAnalysisType";
                            sqlCommand.Parameters.Add(new NpgsqlParameter("digitalChannelRef", NpgsqlDbType.Bigint));
                            sqlCommand.Parameters[1].Value = channel.DatabaseId;
                        }

                        sqlCommand.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
                        sqlCommand.Parameters[2].Value = maximumPeriod.StartTime;
                        sqlCommand.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
                        sqlCommand.Parameters[3].Value = maximumPeriod.StopTime;
                        sqlCommand.Parameters.Add(new NpgsqlParameter("analysisType", NpgsqlDbType.Smallint));
                        sqlCommand.Parameters[4].Value = (short)analysisType;

                        // minTimestamp and maxTimestamp are output parameters at indexes 5 and 6.
                        // ExecuteNonQuery leaves in them the values the procedure returns.
                        sqlCommand.Parameters.Add(new NpgsqlParameter("minTimestamp", NpgsqlDbType.Timestamp));
                        sqlCommand.Parameters[5].Direction = ParameterDirection.Output;
                        sqlCommand.Parameters.Add(new NpgsqlParameter("maxTimestamp", NpgsqlDbType.Timestamp));
                        sqlCommand.Parameters[6].Direction = ParameterDirection.Output;

                        // execute the command 
                        sqlCommand.ExecuteNonQuery();

                        // If either bound comes back as DBNull, the whole requested maximumPeriod
                        // is returned with the flag set to false. Callers must check that flag
                        // before treating the period as found data.
                        if (sqlCommand.Parameters[5].Value == DBNull.Value || sqlCommand.Parameters[6].Value == DBNull.Value)
                            return new MeasurementRangeInfo(maximumPeriod, false);

                        var minTimestamp = (DateTime) sqlCommand.Parameters[5].Value;
                        var maxTimestamp = (DateTime) sqlCommand.Parameters[6].Value;

                        // When both bounds are present, the range found is returned with the flag
                        // set to true. For example, outputs of 01:00 and 05:00 for a request from
                        // 00:00 to 23:59 give a Period from 01:00 to 05:00.
                        return new MeasurementRangeInfo(new Period(minTimestamp, maxTimestamp), true);
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Returns the span of stored events for a configuration, using maximumPeriod only to seed
        /// the two bounds. Returns null when the procedure leaves either bound at its seed.
        /// </summary>
        public IPeriod GetAvailableEventsPeriod(long configurationId, IPeriod maximumPeriod)
        {
            if (maximumPeriod == null)
                throw new ArgumentNullException("maximumPeriod");

            // The bounds are swapped: the earliest value starts at maximumPeriod.StopTime and the
            // latest at maximumPeriod.StartTime. This lets a value written back by the procedure
            // be told apart from its seed.
            var resultPeriod = new Period(maximumPeriod.StopTime, maximumPeriod.StartTime);

            // create command
            using (DatabaseConnection<NpgsqlConnection> conn = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConn = conn.Open();

                    // create and initialize sql command with its parameters
                    using (NpgsqlCommand sqlCommand = sqlConn.CreateCommand())
                    {
                        // configure sql command
                        sqlCommand.CommandText = "getEventsRange";
                        sqlCommand.CommandType = CommandType.StoredProcedure;

                        // Clearing keeps the positional indexes below starting at 0.
                        sqlCommand.Parameters.Clear();

                        sqlCommand.Parameters.Add(new NpgsqlParameter("configurationId", NpgsqlDbType.Bigint));
                        sqlCommand.Parameters[0].Value = configurationId;

                        sqlCommand.Parameters.Add(new NpgsqlParameter("earliestTimestamp", NpgsqlDbType.Timestamp));
                        // With InputOutput, the seed goes in and the procedure's value comes back
                        // in the same parameter.
                        sqlCommand.Parameters[1].Direction = ParameterDirection.InputOutput;
                        sqlCommand.Parameters[1].Value = resultPeriod.StartTime;

                        sqlCommand.Parameters.Add(new NpgsqlParameter("latestTimestamp", NpgsqlDbType.Timestamp));
                        sqlCommand.Parameters[2].Direction = ParameterDirection.InputOutput;
                        sqlCommand.Parameters[2].Value = resultPeriod.StopTime;

                        // execute command
                        sqlCommand.ExecuteNonQuery();

                        // Both casts require the procedure to leave a timestamp, not DBNull, in
                        // each parameter.
                        var minTimestamp = (DateTime)sqlCommand.Parameters[1].Value;
                        var maxTimestamp = (DateTime)sqlCommand.Parameters[2].Value;

                        var result = new Period(minTimestamp, maxTimestamp);
                        // The result is returned only when both bounds differ from their seeds.
                        // For example, with maximumPeriod from 08:00 to 18:00 the seeds are 18:00
                        // and 08:00. A reply of 09:00 and 17:00 is returned, while a reply that
                        // leaves either bound at its seed leads to null.
                        if (result.StartTime != resultPeriod.StartTime &&
                            result.StopTime != resultPeriod.StopTime)
                        {
                            return result;
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
            // Reached when at least one bound still equals its seed, meaning no event span was
            // found.
            return null;
        }

        /// <see cref="IMeasurementDatabaseLayer.GetAvailableTimeRanges(long, IChannel, IPeriod, AnalysisType)" />
        public IList<IExtendedPeriod> GetAvailableTimeRanges(long configurationId, IChannel channel, IPeriod maximumPeriod, AnalysisType analysisType)
        {
            // Both arguments are dereferenced to choose the procedure and to bind the time bounds.
            if (channel == null)
                throw new ArgumentNullException("channel");
            if (maximumPeriod == null)
                throw new ArgumentNullException("maximumPeriod");

            // create command
            using (DatabaseConnection<NpgsqlConnection> conn = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConn = conn.Open();

                    // The DataSet fill runs in a ReadCommitted transaction. It is committed after
                    // the fill and rolled back if Npgsql fails.
                    using (NpgsqlTransaction trans = sqlConn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        // create and initialize sql command with its parameters
                        using (NpgsqlCommand sqlCommand = sqlConn.CreateCommand())
                        {
                            sqlCommand.Transaction = trans;

                            try
                            {
                                // configure sql command
                                sqlCommand.CommandType = CommandType.StoredProcedure;

                                // Clearing keeps the positional indexes below starting at 0.
                                sqlCommand.Parameters.Clear();

                                sqlCommand.Parameters.Add(new NpgsqlParameter("configurationRef", NpgsqlDbType.Bigint));
                                sqlCommand.Parameters[0].Value = configurationId;

                                // Analog and digital channels call different time-range procedures
                                // with a differently named channel parameter at index 1.
                                if (channel.IsAnalog)
                                {
                                    sqlCommand.CommandText = @"selectAnalogChannelReportAvailableTimeRanges";
                                    sqlCommand.Parameters.Add(new NpgsqlParameter("analogChannelRef", NpgsqlDbType.Bigint));
                                    sqlCommand.Parameters[1].Value = channel.DatabaseId;
                                }
                                else
                                {
                                    sqlCommand.CommandText = @"selectDigitalChannelReportAvailableTimeRanges";
                                    sqlCommand.Parameters.Add(new NpgsqlParameter("digitalChannelRef", NpgsqlDbType.Bigint));
                                    sqlCommand.Parameters[1].Value = channel.DatabaseId;
                                }

                                sqlCommand.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
                                sqlCommand.Parameters[2].Value = maximumPeriod.StartTime;
                                sqlCommand.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
                                sqlCommand.Parameters[3].Value = maximumPeriod.StopTime;
                                // The kind is passed as a smallint at index 4, after the channel
                                // reference and the two time bounds, in the order the procedure
                                // takes its parameters.
                                sqlCommand.Parameters.Add(new NpgsqlParameter("analysisType", NpgsqlDbType.Smallint));
                                sqlCommand.Parameters[4].Value = (short)analysisType;

                                // create dataset which is filled with values later...
                                using (var ds = new DataSet())
                                {
                                    ds.Locale = CultureInfo.InvariantCulture;

                                    // dataset is filled with the data 
                                    using (var adapter = new NpgsqlDataAdapter(sqlCommand))
                                    {
                                        // execute the command 
                                        adapter.Fill(ds);
                                    }

                                    // The commit comes before the rows are mapped because the data
                                    // is already held in the DataSet.
                                    trans.Commit();

                                    // If there is no result table, the method goes on to the empty
                                    // list at the end, so callers get an empty list rather than
                                    // null.
                                    if (ds.Tables.Count > 0)
                                    {
                                        var result = new List<IExtendedPeriod>();
                                        foreach (DataRow row in ds.Tables[0].Rows)
                                        {
                                            // startTime and stopTime are cast directly to
                                            // DateTime, so each row must hold timestamps in both
                                            // columns.
                                            var startTime = (DateTime)row["startTime"];
                                            var stopTime = (DateTime)row["stopTime"];
                                            IPeriod period = new Period(startTime, stopTime);
                                            // The duration column holds ticks: 36000000000 ticks
                                            // becomes a TimeSpan of one hour.
                                            var extPeriod = new ExtendedPeriod(period)
                                            {
                                                TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
                                            };
                                            // The flags byte is decoded by
                                            // DatabaseHelper.IsAdditionalHour, so the stored
                                            // additional-hour marker is carried on each returned
                                            // period.
                                            var flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                            extPeriod.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);

                                            result.Add(extPeriod);
                                        }

                                        return result;
                                    }
                                }
                            }
                            catch (NpgsqlException ex)
                            {
                                // The transaction is rolled back before the error is wrapped, so
                                // no open transaction is left when the using block disposes it.
                                trans.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    // Handles Npgsql failures outside the inner block, such as opening the
                    // connection or beginning the transaction.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException is also wrapped, so callers of this method catch
                    // DatabaseException for it too.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }

            // Reached only when the fill returned no table.
            return new List<IExtendedPeriod>();
        }

        /// <see cref="IMeasurementDatabaseLayer.GetAvailableTimeRangesByStopTime(long, IChannel, IPeriod, AnalysisType)" />
        public IList<IExtendedPeriod> GetAvailableTimeRangesByStopTime(long configurationId, IChannel channel, IPeriod maximumPeriod, AnalysisType analysisType)
        {
            // variant of IMeasurementDatabaseLayer.GetAvailableTimeRanges that filters on stopTime
            if (channel == null)
                throw new ArgumentNullException("channel");
            // Both arguments are dereferenced to choose the procedure and to bind the time bounds.
            if (maximumPeriod == null)
                throw new ArgumentNullException("maximumPeriod");

            // create command
            using (DatabaseConnection<NpgsqlConnection> conn = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConn = conn.Open();

                    // The same transaction handling as GetAvailableTimeRanges: commit after the
                    // fill, rollback on an Npgsql error.
                    using (NpgsqlTransaction trans = sqlConn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        // create and initialize sql command with its parameters
                        using (NpgsqlCommand sqlCommand = sqlConn.CreateCommand())
                        {
                            sqlCommand.Transaction = trans;

                            try
                            {
                                // configure sql command
                                sqlCommand.CommandType = CommandType.StoredProcedure;

                                // Clearing keeps the positional indexes below starting at 0.
                                sqlCommand.Parameters.Clear();

                                sqlCommand.Parameters.Add(new NpgsqlParameter("configurationRef", NpgsqlDbType.Bigint));
                                sqlCommand.Parameters[0].Value = configurationId;

                                if (channel.IsAnalog)
                                {
                                    // Only the procedure names differ from GetAvailableTimeRanges.
                                    // The parameters, row mapping and error handling are the same,
                                    // so a change to the mapping in one method has to be repeated
                                    // in the other to keep their results alike.
                                    sqlCommand.CommandText = @"selectAnalogChannelReportAvailableTimeRanges2";
                                    sqlCommand.Parameters.Add(new NpgsqlParameter("analogChannelRef", NpgsqlDbType.Bigint));
                                    sqlCommand.Parameters[1].Value = channel.DatabaseId;
                                }
                                else
                                {
                                    sqlCommand.CommandText = @"selectDigitalChannelReportAvailableTimeRanges2";
                                    sqlCommand.Parameters.Add(new NpgsqlParameter("digitalChannelRef", NpgsqlDbType.Bigint));
                                    sqlCommand.Parameters[1].Value = channel.DatabaseId;
                                }

                                sqlCommand.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
                                sqlCommand.Parameters[2].Value = maximumPeriod.StartTime;
                                sqlCommand.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
                                sqlCommand.Parameters[3].Value = maximumPeriod.StopTime;
                                sqlCommand.Parameters.Add(new NpgsqlParameter("analysisType", NpgsqlDbType.Smallint));
                                // The kind is cast to short for the smallint parameter at index 4.
                                sqlCommand.Parameters[4].Value = (short)analysisType;

                                // create dataset which is filled with values later...
                                using (var ds = new DataSet())
                                {
                                    ds.Locale = CultureInfo.InvariantCulture;

                                    // dataset is filled with the data 
                                    using (var adapter = new NpgsqlDataAdapter(sqlCommand))
                                    {
                                        // execute the command 
                                        adapter.Fill(ds);
                                    }

                                    // The rows are already in the DataSet, so the commit can come
                                    // before the mapping.
                                    trans.Commit();

                                    // Without a result table the method returns the empty list at
                                    // the end instead of null.
                                    if (ds.Tables.Count > 0)
                                    {
                                        var result = new List<IExtendedPeriod>();
                                        foreach (DataRow row in ds.Tables[0].Rows)
                                        {
                                            // Each row must hold timestamps in startTime and
                                            // stopTime for these casts to succeed.
                                            var startTime = (DateTime)row["startTime"];
                                            var stopTime = (DateTime)row["stopTime"];
                                            IPeriod period = new Period(startTime, stopTime);
                                            var extPeriod = new ExtendedPeriod(period)
                                            {
                                                TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
                                            };
                                            // The flags byte sets IsAdditionalHour on each period
                                            // in the same way as in GetAvailableTimeRanges.
                                            var flags = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
                                            extPeriod.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(flags);

                                            result.Add(extPeriod);
                                        }

                                        return result;
                                    }
                                }
                            }
                            catch (NpgsqlException ex)
                            {
                                // Rolls back before wrapping the Npgsql error, so the transaction
                                // is ended before it is disposed.
                                trans.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    // Handles Npgsql failures when opening the connection or beginning the
                    // transaction.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException is wrapped as well, so callers see
                    // DatabaseException here too.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }

            // Reached only when the fill returned no table.
            return new List<IExtendedPeriod>();
        }

        #endregion IDatabaseMeasurementLayer
    }
}
