/*
 * Holds the private static query helpers for the availability lookups, plus a writer for analyzer
 * calibration logbooks. Each method works on a SqlCommand the caller supplies, replacing its text
 * and parameters and running it, so connection, transaction, CommandType and disposal are left to
 * the caller. The size and range helpers choose analog or digital resource SQL by channel.IsAnalog
 * and fill a DataSet. They read one summary row whose first two columns are the earliest and
 * latest timestamps; a missing row or a NULL bound falls back to the requested window with count 0
 * or flag false. The logbook writer numbers result, additional-info and point blocks separately
 * and inserts one row per block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;


namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    /// <summary>
    /// This class implements the standard implementation of a MeasurementDatabaseLayer for access to the standard SqlServerDatabaseModel
    /// in order to save and retrieve individual measurement data.
    /// </summary>
    internal partial class SqlServerMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Sends a query for available report data.
        /// </summary>
        private static IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId, IChannel channel, IPeriod maximumPeriod, SqlCommand command)
        {
            // CommandType is not set here, so the resource SQL runs with whatever type the
            // caller's command carries; the callers shown pass freshly created commands. Clearing
            // the parameters first lets a reused command run this query without leftovers.
            if (channel.IsAnalog)
            {
                command.CommandText = MSResources.Sql_SelectMinMaxCountAnalogChannelReport;
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@configurationRef", configurationId);
                command.Parameters.AddWithValue("@analogChannelRef", channel.DatabaseId);
                command.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
                command.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
            }
            else
            {
                command.CommandText = MSResources.Sql_SelectMinMaxCountDigitalChannelReport;
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@configurationRef", configurationId);
                command.Parameters.AddWithValue("@digitalChannelRef", channel.DatabaseId);
                command.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
                command.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
            }
            // The invariant locale keeps the DataSet's culture-dependent behaviour independent of
            // the machine's settings.
            using (DataSet ds = new DataSet { Locale = CultureInfo.InvariantCulture })
            {
                using (var da = new SqlDataAdapter(command))
                {
                    da.Fill(ds);
                }

                // Columns are read by position: 0 is the earliest, 1 the latest and 2 the count.
                // For example, a row of 05:00, 14:00, 540 gives the period 05:00–14:00 with size
                // 540.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    if (row.IsNull(0) || row.IsNull(1))
                    {
                        // When either bound is NULL the count column is not read at all, and the
                        // window is returned with size 0.
                        return new MeasurementSizeInfo(maximumPeriod, 0);
                    }
                    DateTime resultStartTime = (DateTime)row[0];
                    DateTime resultStopTime = (DateTime)row[1];
                    // Convert.ToInt64 accepts any numeric column type for the count, such as int
                    // or bigint.
                    long measurementSize = Convert.ToInt64(row[2], CultureInfo.InvariantCulture);

                    return new MeasurementSizeInfo(new Period(resultStartTime, resultStopTime), measurementSize);
                }
            }
            // No table or no row also reports the window with size 0.
            return new MeasurementSizeInfo(maximumPeriod, 0);
        }

        /// <summary>
        /// Sends a query for available measurement report data.
        /// </summary>
        private static IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId, IChannel channel, IPeriod maximumPeriod, SqlCommand command, AnalysisType analysisType)
        {
            // Same as the overload above, but the query and its parameters include the analysis
            // type, passed as the enum value.
            if (channel.IsAnalog)
            {
                command.CommandText = MSResources.Sql_SelectMinMaxCountAnalogChannelReportByAnalysisType;
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@configurationRef", configurationId);
                command.Parameters.AddWithValue("@analogChannelRef", channel.DatabaseId);
                command.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
                command.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
                command.Parameters.AddWithValue("@analysisType", analysisType);
            }
            else
            {
                command.CommandText = MSResources.Sql_SelectMinMaxCountDigitalChannelReportByAnalysisType;
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@configurationRef", configurationId);
                command.Parameters.AddWithValue("@digitalChannelRef", channel.DatabaseId);
                command.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
                command.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
                command.Parameters.AddWithValue("@analysisType", analysisType);
            }
            using (DataSet ds = new DataSet { Locale = CultureInfo.InvariantCulture })
            {
                using (var da = new SqlDataAdapter(command))
                {
                    da.Fill(ds);
                }

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    if (row.IsNull(0) || row.IsNull(1))
                    {
                        return new MeasurementSizeInfo(maximumPeriod, 0);
                    }
                    DateTime resultStartTime = (DateTime)row[0];
                    DateTime resultStopTime = (DateTime)row[1];
                    long measurementSize = Convert.ToInt64(row[2], CultureInfo.InvariantCulture);

                    return new MeasurementSizeInfo(new Period(resultStartTime, resultStopTime), measurementSize);
                }
            }
            return new MeasurementSizeInfo(maximumPeriod, 0);
        }

        /// <summary>
        /// The measurement query is keyed only by channel and window, not by configuration. Its
        /// result feeds the public lookup, which then clips or recounts.
        /// </summary>
        private static IMeasurementSizeInfo GetAvailableMeasurementsPeriod(IChannel channel, IPeriod maximumPeriod, SqlCommand command)
        {
            if (channel.IsAnalog)
            {
                command.CommandText = MSResources.Sql_SelectMinMaxSumAnalogChannel;
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@analogChannelRef", channel.DatabaseId);
                command.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
                command.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
            }
            else
            {
                command.CommandText = MSResources.Sql_SelectMinMaxSumDigitalChannel;
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@digitalChannelRef", channel.DatabaseId);
                command.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
                command.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
            }
            using (DataSet ds = new DataSet { Locale = CultureInfo.InvariantCulture })
            {
                using (var da = new SqlDataAdapter(command))
                {
                    da.Fill(ds);
                }

                // Same positional read as the report helpers: earliest, latest, then the summed
                // size in column 2.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    if (row.IsNull(0) || row.IsNull(1))
                    {
                        return new MeasurementSizeInfo(maximumPeriod, 0);
                    }
                    DateTime resultStartTime = (DateTime)row[0];
                    DateTime resultStopTime = (DateTime)row[1];
                    long measurementSize = Convert.ToInt64(row[2], CultureInfo.InvariantCulture);

                    return new MeasurementSizeInfo(new Period(resultStartTime, resultStopTime), measurementSize);
                }
            }
            return new MeasurementSizeInfo(maximumPeriod, 0);
        }

        /// <summary>
        /// Like the helper above but reads only the two bounds, returning flag true when both are
        /// present.
        /// </summary>
        private static IMeasurementRangeInfo GetAvailableMeasurementsRange(IChannel channel, IPeriod maximumPeriod, SqlCommand command)
        {
            if (channel.IsAnalog)
            {
                command.CommandText = MSResources.Sql_SelectMinMaxAnalogChannel;
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@analogChannelRef", channel.DatabaseId);
                command.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
                command.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
            }
            else
            {
                command.CommandText = MSResources.Sql_SelectMinMaxDigitalChannel;
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@digitalChannelRef", channel.DatabaseId);
                command.Parameters.AddWithValue("@startTime", maximumPeriod.StartTime);
                command.Parameters.AddWithValue("@stopTime", maximumPeriod.StopTime);
            }
            using (DataSet ds = new DataSet { Locale = CultureInfo.InvariantCulture })
            {
                using (var da = new SqlDataAdapter(command))
                {
                    da.Fill(ds);
                }

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    if (row.IsNull(0) || row.IsNull(1))
                    {
                        return new MeasurementRangeInfo(maximumPeriod, false);
                    }
                    DateTime resultStartTime = (DateTime)row[0];
                    DateTime resultStopTime = (DateTime)row[1];

                    return new MeasurementRangeInfo(new Period(resultStartTime, resultStopTime), true);
                }
            }
            return new MeasurementRangeInfo(maximumPeriod, false);
        }

        /// <summary>
        /// Inserts one row per block of the logbook, all tied to logbookRef. The integrity value
        /// comes from the wrapper for every row.
        /// </summary>
        private static void InsertAnalyzerCalibrationLogbook(IAnalyzerCalibrationLogbook analyzerCalibrationLogbook, SqlCommand command, long logbookRef, LogbookDatabaseWrapper wrapper)
        {
            // Numbering starts at 1 for each block kind, so three result blocks get event numbers
            // 1, 2 and 3.
            int sequenceNumber = 0;
            foreach (Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks.IAnalyzerCalResultBlock analyzerCalResultBlock in analyzerCalibrationLogbook.ResultBlocks)
            {
                sequenceNumber++;

                // The parameters are cleared and rebuilt on every pass because they are then set
                // by index and the next loop uses a different layout.
                command.CommandText = "insertCalibrationEvent";
                command.Parameters.Clear();
                command.Parameters.Add(new SqlParameter("logbookRef", SqlDbType.BigInt));
                command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new SqlParameter("eventNumber", SqlDbType.SmallInt));
                command.Parameters[1].Value = sequenceNumber;
                command.Parameters.Add(new SqlParameter("eventDescription", SqlDbType.NVarChar));
                command.Parameters[2].Value = analyzerCalResultBlock.Description;
                command.Parameters.Add(new SqlParameter("eventResult", SqlDbType.Float));
                command.Parameters[3].Value = analyzerCalResultBlock.Result;
                command.Parameters.Add(new SqlParameter("resultUnit", SqlDbType.SmallInt));
                command.Parameters[4].Value = analyzerCalResultBlock.ResultUnit;
                command.Parameters.Add(new SqlParameter("guiUnit", SqlDbType.SmallInt));
                command.Parameters[5].Value = analyzerCalResultBlock.GuiUnit;
                command.Parameters.Add(new SqlParameter("guiPrecision", SqlDbType.SmallInt));
                command.Parameters[6].Value = analyzerCalResultBlock.GuiPrecision;
                command.Parameters.Add(new SqlParameter("dataIntegrity", SqlDbType.SmallInt));
                // Every result-block row gets the same dataIntegrity and checksum from the
                // wrapper, whereas the data rows below compute a checksum per block.
                command.Parameters[7].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new SqlParameter("checksum", SqlDbType.Int));
                command.Parameters[8].Value = wrapper.Checksum;
                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.Int));
                command.Parameters[9].Direction = ParameterDirection.Output;

                command.ExecuteNonQuery();
            }

            // The sequence restarts, so additional-info blocks are numbered 1, 2, … independently
            // of the result blocks.
            sequenceNumber = 0;
            foreach (Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks.IAnalyzerCalAdditionalInfoBlock additionalInfoBlock in analyzerCalibrationLogbook.AdditionalBlocks)
            {
                sequenceNumber++;

                byte[] data;
                // Each block is serialized with BinaryFormatter into a byte array stored as
                // VarBinary. Serialize throws SerializationException if the block's runtime type
                // is not serializable, which ends the loop with earlier rows already executed.
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                using ( System.IO.MemoryStream tempStream = new System.IO.MemoryStream())
                {
                    formatter.Serialize(tempStream, additionalInfoBlock);
                    data = tempStream.ToArray();
                }


                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new SqlParameter("logbookRef", SqlDbType.BigInt));
                command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new SqlParameter("calibrationNumber", SqlDbType.SmallInt));
                command.Parameters[1].Value = sequenceNumber;
                command.Parameters.Add(new SqlParameter("resultType", SqlDbType.SmallInt));
                // Additional-info and point rows share insertCalibrationData and both start
                // numbering at 1, so resultType is what tells the two sets apart.
                command.Parameters[2].Value = (int)Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer.CalibrationResultType.AdditionalInfo;
                command.Parameters.Add(new SqlParameter("calibrationData", SqlDbType.VarBinary));
                command.Parameters[3].Value = data;
                command.Parameters.Add(new SqlParameter("dataIntegrity", SqlDbType.SmallInt));
                command.Parameters[4].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new SqlParameter("checksum", SqlDbType.Int));
                // The checksum is computed from the block object itself, not from the serialized
                // bytes.
                command.Parameters[5].Value = Checksum.CalculateChecksum(additionalInfoBlock);
                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.Int));
                command.Parameters[6].Direction = ParameterDirection.Output;

                command.ExecuteNonQuery();
            }

            // The sequence restarts again for the point blocks.
            sequenceNumber = 0;
            foreach (Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks.IAnalyzerCalPointBlock analyzerCalPointBlock in analyzerCalibrationLogbook.PointBlocks)
            {
                sequenceNumber++;

                byte[] data;
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                using (System.IO.MemoryStream tempStream = new System.IO.MemoryStream())
                {
                    formatter.Serialize(tempStream, analyzerCalPointBlock);
                    data = tempStream.ToArray();
                }

                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new SqlParameter("logbookRef", SqlDbType.BigInt));
                command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new SqlParameter("calibrationNumber", SqlDbType.SmallInt));
                command.Parameters[1].Value = sequenceNumber;
                command.Parameters.Add(new SqlParameter("resultType", SqlDbType.SmallInt));
                // Marks these rows as point data, otherwise written exactly like the
                // additional-info rows.
                command.Parameters[2].Value = (int)Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer.CalibrationResultType.PointData;
                command.Parameters.Add(new SqlParameter("calibrationData", SqlDbType.VarBinary));
                command.Parameters[3].Value = data;
                command.Parameters.Add(new SqlParameter("dataIntegrity", SqlDbType.SmallInt));
                command.Parameters[4].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new SqlParameter("checksum", SqlDbType.Int));
                command.Parameters[5].Value = Checksum.CalculateChecksum(analyzerCalPointBlock);
                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.Int));
                command.Parameters[6].Direction = ParameterDirection.Output;

                command.ExecuteNonQuery();
            }
        }
    }
}
