using System;
using System.Collections.Generic;
using System.Data;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    /// <summary>
    /// This class implements the access on data in a Oracle database.
    /// </summary>
    internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Retrieves the measurement range of the record and playback data tables.
        /// </summary>
        /// <param name="channel">The channel to get the data for.</param>
        /// <param name="maximumPeriod">The maximum time period to consider.</param>
        /// <returns>The measurement range covered by the actually stored
        /// measurements which is inside the maximum period. Null if no
        /// measurements of this channel exist in the database.</returns>
        public IMeasurementRangeInfo GetAvailableMeasurementsRange(IChannel channel, IPeriod maximumPeriod)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            if (maximumPeriod == null)
                throw new ArgumentNullException("maximumPeriod");

            IMeasurementRangeInfo result;

            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection oracleConnection = connection.Open();
                    using (OracleCommand oracleCommand = oracleConnection.CreateCommand())
                    {
                        result = GetAvailableMeasurementsRange(channel, maximumPeriod, oracleCommand);
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }

            if (result == null) return null;

            if (result.DatabaseContainsMeasurements &&
                result.MeasurementRange.StartTime < maximumPeriod.StartTime &&
                result.MeasurementRange.StopTime > maximumPeriod.StopTime)
            {
                var decoder = new BlobDecoder();
                if (channel.IsAnalog)
                {
                    var series = GetAnalogMeasurements(channel, maximumPeriod, decoder);
                    IList<IAnalogMeasurement> analogMeasurements = series.Results;
                    if (analogMeasurements.Count > 0)
                    {
                        var rangeInfo = new Period(analogMeasurements[0].Timestamp, analogMeasurements[analogMeasurements.Count - 1].Timestamp);

                        return new MeasurementRangeInfo(rangeInfo, true);
                    }
                    return new MeasurementRangeInfo(maximumPeriod, false);
                }

                DatabaseResultList<IDigitalMeasurement> digitalMeasurements = GetDigitalMeasurements(channel, maximumPeriod, decoder);
                IList<IDigitalMeasurement> measurements = digitalMeasurements.Results;
                if (measurements.Count > 0)
                {
                    IPeriod rangeInfo = new Period(measurements[0].Timestamp, measurements[measurements.Count - 1].Timestamp);

                    return new MeasurementRangeInfo(rangeInfo, true);
                }
                return new MeasurementRangeInfo(maximumPeriod, false);
            }

            {
                IPeriod range = result.MeasurementRange;
                if (range.StartTime < maximumPeriod.StartTime) range.StartTime = maximumPeriod.StartTime;
                if (range.StopTime > maximumPeriod.StopTime) range.StopTime = maximumPeriod.StopTime;
                return new MeasurementRangeInfo(range, result.DatabaseContainsMeasurements);
            }
        }


        /// <summary>
        /// Retrieves the measurement range of the record and playback data tables.
        /// </summary>
        /// <param name="channel">The channel to get the data for.</param>
        /// <param name="maximumPeriod">The maximum time period to consider.</param>
        /// <returns>The measurement range covered by the actually stored
        /// measurements which is inside the maximum period. Null if no
        /// measurements of this channel exist in the database.</returns>
        public IMeasurementSizeInfo GetAvailableMeasurementsPeriod(IChannel channel, IPeriod maximumPeriod)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            if (maximumPeriod == null)
                throw new ArgumentNullException("maximumPeriod");

            IMeasurementSizeInfo result;

            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection oracleConnection = connection.Open();
                    using (OracleCommand oracleCommand = oracleConnection.CreateCommand())
                    {
                        result = GetAvailableMeasurementsPeriod(channel, maximumPeriod, oracleCommand);
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }

            if (result == null) return null;

            if (result.MeasurementCount > 0 &&
                result.MeasurementRange.StartTime < maximumPeriod.StartTime &&
                result.MeasurementRange.StopTime > maximumPeriod.StopTime)
            {
                var decoder = new BlobDecoder();
                if (channel.IsAnalog)
                {
                    var series = GetAnalogMeasurements(channel, maximumPeriod, decoder);
                    IList<IAnalogMeasurement> analogMeasurements = series.Results;
                    if (analogMeasurements.Count > 0)
                    {
                        var rangeInfo = new Period(analogMeasurements[0].Timestamp, analogMeasurements[analogMeasurements.Count - 1].Timestamp);

                        return new MeasurementSizeInfo(rangeInfo, analogMeasurements.Count);
                    }
                    return new MeasurementSizeInfo(maximumPeriod, analogMeasurements.Count);
                }

                DatabaseResultList<IDigitalMeasurement> digitalMeasurements = GetDigitalMeasurements(channel, maximumPeriod, decoder);
                IList<IDigitalMeasurement> measurements = digitalMeasurements.Results;
                if (measurements.Count > 0)
                {
                    IPeriod rangeInfo = new Period(measurements[0].Timestamp, measurements[measurements.Count - 1].Timestamp);

                    return new MeasurementSizeInfo(rangeInfo, measurements.Count);
                }
                return new MeasurementSizeInfo(maximumPeriod, digitalMeasurements.Results.Count);
            }

            {
                IPeriod range = result.MeasurementRange;
                if (range.StartTime < maximumPeriod.StartTime) range.StartTime = maximumPeriod.StartTime;
                if (range.StopTime > maximumPeriod.StopTime) range.StopTime = maximumPeriod.StopTime;
                return new MeasurementSizeInfo(range, result.MeasurementCount);
            }
        }

        /// <summary>
        /// Retrieves the available measurement range for the specified channel and configuration.
        /// </summary>
        /// <param name="configurationId">The configuratio nid</param>
        /// <param name="channel">The channel to get the data for.</param>
        /// <param name="maximumPeriod">The maximum time period to consider.</param>
        /// <returns>The measurement range covered by the actually stored
        /// measurements which is inside the maximum period. Null if no
        /// measurements of this channel exist in the database.</returns>
        public IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId, IChannel channel, IPeriod maximumPeriod)
        {
            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection oracleConnection = connection.Open();
                    using (OracleCommand oracleCommand = oracleConnection.CreateCommand())
                    {
                        return GetAvailableReportsPeriod(configurationId, channel, maximumPeriod, oracleCommand);
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Retrieves the available measurement range for the specified channel and configuration.
        /// </summary>
        /// <param name="configurationId">The configuratio nid</param>
        /// <param name="channel">The channel to get the data for.</param>
        /// <param name="maximumPeriod">The maximum time period to consider.</param>
        /// <param name="analysisType">The analysistype to retrieve measurement range information for.</param>
        /// <returns>The measurement range covered by the actually stored
        /// measurements which is inside the maximum period. Null if no
        /// measurements of this channel exist in the database.</returns>
        public IMeasurementRangeInfo GetAvailableReportsRange(long configurationId, IChannel channel,
            IPeriod maximumPeriod, AnalysisType analysisType)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            if (maximumPeriod == null)
                throw new ArgumentNullException("maximumPeriod");

            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection oracleConnection = connection.Open();
                    using (OracleCommand oracleCommand = oracleConnection.CreateCommand())
                    {
                        if (channel.IsAnalog)
                        {
                            oracleCommand.CommandText = ORResources.Sql_SelectMinMaxAnalogChannelReportRange;
                            oracleCommand.Parameters.Clear();
                            oracleCommand.Parameters.Add(":configurationRef", configurationId);
                            oracleCommand.Parameters.Add(":startTime", maximumPeriod.StartTime);
                            oracleCommand.Parameters.Add(":stopTime", maximumPeriod.StopTime);
                            oracleCommand.Parameters.Add(":analysisType", (int)analysisType);
                            oracleCommand.Parameters.Add(":analogChannelRef", channel.DatabaseId);
                            oracleCommand.Parameters.Add(":analysisType", (int)analysisType);
                        }
                        else
                        {
                            oracleCommand.CommandText = ORResources.Sql_SelectMinMaxDigitalChannelReportRange1;
                            oracleCommand.Parameters.Clear();
                            oracleCommand.Parameters.Add(":configurationRef", configurationId);
                            oracleCommand.Parameters.Add(":startTime", maximumPeriod.StartTime);
                            oracleCommand.Parameters.Add(":stopTime", maximumPeriod.StopTime);
                            oracleCommand.Parameters.Add(":analysisType", (int)analysisType);
                            oracleCommand.Parameters.Add(":digitalChannelRef", channel.DatabaseId);
                            oracleCommand.Parameters.Add(":analysisType", (int)analysisType);
                        }
                        using (var dataSet = new DataSet())
                        {
                            dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                            using (var oracleDataAdapter = new OracleDataAdapter(oracleCommand))
                            {
                                oracleDataAdapter.Fill(dataSet);
                            }
                            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                            {
                                DataRow row = dataSet.Tables[0].Rows[0];
                                if (row.IsNull(0) || row.IsNull(1))
                                {
                                    return new MeasurementRangeInfo(maximumPeriod, false);
                                }
                                var start = (DateTime)row[0];
                                var stop = (DateTime)row[1];

                                return new MeasurementRangeInfo(new Period(start, stop), true);
                            }
                        }
                        return new MeasurementRangeInfo(maximumPeriod, false);
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Returns a list containing all analysis types availabe for this configuration and the specified timerange.
        /// </summary>
        /// <param name="configurationId">The configuration the analysis types are requested for.</param>
        /// <returns>List of available analysis type or an empty if none are available.</returns>
        public IList<AnalysisType> GetAnalysisTypes(long configurationId, IPeriod period)
        {
            if (period == null)
                throw new ArgumentNullException("period");

            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection oracleConnection = connection.Open();
                    using (OracleTransaction oracleTransaction = oracleConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand oracleCommand = oracleConnection.CreateCommand())
                        {
                            oracleCommand.Transaction = oracleTransaction;
                            try
                            {
                                IList<AnalysisType> kinds = new List<AnalysisType>();
                                oracleCommand.CommandText = "selectAnalysisKinds";
                                oracleCommand.CommandType = CommandType.StoredProcedure;
                                oracleCommand.Parameters.Add(new OracleParameter("configurationRefParam", OracleDbType.Int64));
                                oracleCommand.Parameters[0].Value = configurationId;
                                oracleCommand.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                                oracleCommand.Parameters[1].Value = period.StartTime;
                                oracleCommand.Parameters.Add(new OracleParameter("stopTime", OracleDbType.TimeStamp));
                                oracleCommand.Parameters[2].Value = period.StopTime;
                                oracleCommand.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                                oracleCommand.Parameters[3].Direction = ParameterDirection.Output;
                                using (var dataSet = new DataSet())
                                {
                                    dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                                    using (var oracleDataAdapter = new OracleDataAdapter(oracleCommand))
                                    {
                                        oracleDataAdapter.Fill(dataSet);
                                    }
                                    oracleTransaction.Commit();
                                    foreach (DataRow row in dataSet.Tables[0].Rows)
                                    {
                                        var localKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), Convert.ToInt32(row["kind"], System.Globalization.CultureInfo.InvariantCulture));
                                        kinds.Add(localKind);
                                    }
                                }
                                return kinds;
                            }
                            catch (OracleException ex)
                            {
                                oracleTransaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Retrieves the available measurement range for the specified channel and configuration.
        /// </summary>
        /// <param name="configurationId">The configuratio nid</param>
        /// <param name="channel">The channel to get the data for.</param>
        /// <param name="maximumPeriod">The maximum time period to consider.</param>
        /// <returns>The measurement range covered by the actually stored
        /// measurements which is inside the maximum period. Null if no
        /// measurements of this channel exist in the database.</returns>
        public IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId, IChannel channel, IPeriod maximumPeriod, AnalysisType analysisType)
        {
            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection oracleConnection = connection.Open();
                    using (OracleCommand oracleCommand = oracleConnection.CreateCommand())
                    {
                        return GetAvailableReportsPeriod(configurationId, channel, maximumPeriod, oracleCommand, analysisType);
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Does the entry for specified channel and configuration exist in the report table.
        /// </summary>
        /// <param name="configurationDatabaseId">The database id of the configuration.</param>
        /// <param name="channel">The channel to get the data for.</param>
        /// <returns>True if an entry could be found, otherwise false.</returns>
        public bool IsReportDataAvailable(long configurationDatabaseId, IChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection oracleConnection = connection.Open();
                    using (OracleCommand oracleCommand = oracleConnection.CreateCommand())
                    {
                        if (channel.IsAnalog)
                        {
                            oracleCommand.CommandText = ORResources.Sql_ExistsAnalogChannelReport;
                            oracleCommand.Parameters.Clear();
                            oracleCommand.Parameters.Add(":configurationRef", configurationDatabaseId);
                            oracleCommand.Parameters.Add(":analogChannelRef", channel.DatabaseId);
                        }
                        else
                        {
                            oracleCommand.CommandText = ORResources.Sql_ExistsDigitalChannelReport;
                            oracleCommand.Parameters.Clear();
                            oracleCommand.Parameters.Add(":configurationRef", configurationDatabaseId);
                            oracleCommand.Parameters.Add(":digitalChannelRef", channel.DatabaseId);
                        }
                        object result = oracleCommand.ExecuteScalar();
                        return result != null;
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Does the entry for specified channel, configuration, timerange and analysistype exist in the report table.
        /// </summary>
        /// <param name="configurationDatabaseId">The database id of the configuration.</param>
        /// <param name="channel">The channel to get the data for.</param>
        /// <param name="period">Time range for the report data.</param>
        /// <param name="analysisType">Analysis type for the report data.</param>
        /// <returns>True if an entry could be found, otherwise false.</returns>
        public bool IsReportDataAvailable(long configurationDatabaseId, IChannel channel, IPeriod period, AnalysisType analysisType)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            if (period == null)
                throw new ArgumentNullException("period");

            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection oracleConnection = connection.Open();
                    using (OracleCommand oracleCommand = oracleConnection.CreateCommand())
                    {
                        if (channel.IsAnalog)
                        {
                            oracleCommand.CommandText = ORResources.Sql_IsAnalogChannelReportAvailable;
                            oracleCommand.Parameters.Clear();
                            oracleCommand.Parameters.Add(":configurationRef", configurationDatabaseId);
                            oracleCommand.Parameters.Add(":analogChannelRef", channel.DatabaseId);
                            oracleCommand.Parameters.Add(":startTime", period.StartTime);
                            oracleCommand.Parameters.Add(":stopTime", period.StopTime);
                            oracleCommand.Parameters.Add(":kind", (int)analysisType);
                        }
                        else
                        {
                            oracleCommand.CommandText = ORResources.Sql_IsDigitalChannelReportAvailable;
                            oracleCommand.Parameters.Clear();
                            oracleCommand.Parameters.Add(":configurationRef", configurationDatabaseId);
                            oracleCommand.Parameters.Add(":digitalChannelRef", channel.DatabaseId);
                            oracleCommand.Parameters.Add(":startTime", period.StartTime);
                            oracleCommand.Parameters.Add(":stopTime", period.StopTime);
                            oracleCommand.Parameters.Add(":kind", (int)analysisType);
                        }
                        object result = oracleCommand.ExecuteScalar();
                        return result != null;
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Retrieves the measurement range of the event data.
        /// </summary>
        /// <param name="configurationId">The configuration id for which the measurement range is requested.</param>
        /// <param name="maximumPeriod">The maximum time period to consider.</param>
        /// <returns>The measurement range covered by the actually stored
        /// measurements which is inside the maximum period. Null if no
        /// measurements of this channel exist in the database.</returns>
        public IPeriod GetAvailableEventsPeriod(long configurationId, IPeriod maximumPeriod)
        {
            if (maximumPeriod == null)
                throw new ArgumentNullException("maximumPeriod");

            // Switch ends so they are inverted so we start out with empty period data.
            IPeriod newMaximumPeriod = new Period(maximumPeriod.StopTime, maximumPeriod.StartTime);

            using (DatabaseConnection<OracleConnection> connection = _factory.Create(true))
            {
                try
                {
                    OracleConnection oracleConnection = connection.Open();
                    using (OracleCommand oracleCommand = oracleConnection.CreateCommand())
                    {
                        oracleCommand.CommandText = "getEventsRange";
                        oracleCommand.CommandType = CommandType.StoredProcedure;
                        oracleCommand.Parameters.Clear();
                        oracleCommand.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Int64));
                        oracleCommand.Parameters[0].Value = configurationId;
                        oracleCommand.Parameters.Add(new OracleParameter("earliestTimestamp", OracleDbType.TimeStamp));
                        oracleCommand.Parameters[1].Direction = ParameterDirection.InputOutput;
                        oracleCommand.Parameters[1].Value = newMaximumPeriod.StartTime;
                        oracleCommand.Parameters.Add(new OracleParameter("latestTimestamp", OracleDbType.TimeStamp));
                        oracleCommand.Parameters[2].Direction = ParameterDirection.InputOutput;
                        oracleCommand.Parameters[2].Value = newMaximumPeriod.StopTime;
                        oracleCommand.ExecuteNonQuery();
                        DateTime start = ((OracleTimeStamp)oracleCommand.Parameters[1].Value).Value;
                        DateTime stop = ((OracleTimeStamp)oracleCommand.Parameters[2].Value).Value;
                        IPeriod period = new Period(start, stop);
                        if ((period.StartTime != newMaximumPeriod.StartTime) && (period.StopTime != newMaximumPeriod.StopTime))
                        {
                            return period;
                        }
                        return null;
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }
    }
}
