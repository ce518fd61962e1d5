/*
 * Reads and writes structural data in an Oracle database: devices, configurations with their
 * channels, batch settings, channel groups, limits and report types, the plant node tree that
 * links devices and configurations, and the measurement blobs stored for a configuration's
 * channels. Almost every method works on an OracleCommand supplied by the caller. Before each
 * statement it sets that command's CommandText and usually clears its Parameters, so callers must
 * not expect the command to keep anything after a call. Most reads fill a DataSet, map its rows to
 * business entities and compare each row's stored crc with Checksum.CalculateChecksum, folding any
 * mismatch into the validity flag of a DatabaseResultList. The create paths insert the
 * configuration row first and then its plant node and child rows, because each child insert needs
 * the new configuration id.
 */
namespace Jalvirio.Fdm.Database.OracleAdapter
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Exceptions;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;
    using Jalvirio.Fdm.Database.OracleAdapter.Properties;
    using global::Oracle.DataAccess.Client;
    using global::Oracle.DataAccess.Types;
    
    /// <summary>
    /// Contains helper methods for the PlantNodes,
    /// the connection between the PlantNode and the Device and the Configurations.
    /// </summary>
    internal static class OracleStructuralDatabaseLayerHelper
    {
        #region Internal Methods

        /// <summary>
        /// Updates the device.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="device">Device to be updated.</param>
        internal static void UpdateDevice(OracleCommand command, IDevice device)
        {
            // The checksum is computed from the in-memory device before any parameter is bound and
            // is sent as crcParam, so it reflects the device as it is at this point; a field
            // changed after this line would not be covered by the stored crc.
            int crc = Checksum.CalculateChecksum(device);

            command.CommandText = "updateDevice";
            command.CommandType = CommandType.StoredProcedure;

            // The command is shared with other calls, so leftover parameters from an earlier
            // statement would shift the index-based assignments below if they were not cleared
            // first.
            command.Parameters.Clear();

            // Each parameter is added and then addressed by index, so the Add order and the
            // indexes 0 to 10 must stay in step; adding a parameter in the middle means
            // renumbering every later index.
            command.Parameters.Add(new OracleParameter("idParam", OracleDbType.Int64));
            command.Parameters[0].Value = device.DatabaseId;
            command.Parameters.Add(new OracleParameter("nameParam", OracleDbType.NVarchar2));
            command.Parameters[1].Value = device.Name;
            command.Parameters.Add(new OracleParameter("versionNumberParam", OracleDbType.NVarchar2));
            command.Parameters[2].Value = device.VersionNumber;
            command.Parameters.Add(new OracleParameter("onlineSettingParam", OracleDbType.NVarchar2));
            command.Parameters[3].Value = device.CommunicationSetting.Settings;
            command.Parameters.Add(new OracleParameter("orderCodeParam", OracleDbType.NVarchar2));
            command.Parameters[4].Value = device.OrderCode;
            command.Parameters.Add(new OracleParameter("orderIdentParam", OracleDbType.NVarchar2));
            command.Parameters[5].Value = device.OrderIdent;
            command.Parameters.Add(new OracleParameter("programInfoParam", OracleDbType.NVarchar2));
            command.Parameters[6].Value = device.ProgramInformation;
            command.Parameters.Add(new OracleParameter("enpVersionParam", OracleDbType.NVarchar2));
            command.Parameters[7].Value = device.EnpVersion;
            command.Parameters.Add(new OracleParameter("manufacturerIdParam", OracleDbType.Int32));
            command.Parameters[8].Value = device.ManufacturerIdent;
            command.Parameters.Add(new OracleParameter("statusParam", OracleDbType.Int32));
            // Status is an enum and is sent as its underlying int value, matching the Int32
            // parameter type.
            command.Parameters[9].Value = (int)device.Status;
            command.Parameters.Add(new OracleParameter("crcParam", OracleDbType.Int32));
            command.Parameters[10].Value = crc;
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Deletes the configuration with the specified id from the device.
        /// </summary>
        /// <param name="configurationId">The configurationId id.</param>
        /// <param name="command">The command.</param>
        internal static void DeleteConfiguration(long configurationId, OracleCommand command)
        {
            // The stored procedure is called with the id as its only argument; the call returns
            // nothing and the number of affected rows is not checked.
            command.CommandText = "deleteConfiguration";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Clear();
            command.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Int64));
            command.Parameters[0].Value = configurationId;
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Deletes the measurements belonging to the configurationId id.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="timeRange">The time range within the values are in the database.</param>
        /// <param name="command">The command.</param>
        internal static void DeleteMeasurements(IConfiguration configuration, IPeriod timeRange, OracleCommand command)
        {
            // Each channel is handled on its own. Its blobs in the time range are fetched, reduced
            // by BlobDeleter and written back before the next channel starts, all through the same
            // command. A configuration with no channels does nothing.
            foreach (var channel in configuration.Channels)
            {
                // Analog and digital channels use different select procedures and a differently
                // named channel reference parameter, but both take the same four arguments in the
                // same order: channel id, start, stop and an output ref cursor.
                if (channel.IsAnalog)
                {
                    command.Parameters.Clear();
                    command.CommandText = "selectAnalogValue";
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add(new OracleParameter("analogChannelRefParam", OracleDbType.Int64));
                    command.Parameters[0].Value = channel.DatabaseId;
                    command.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                    command.Parameters[1].Value = timeRange.StartTime;
                    command.Parameters.Add(new OracleParameter("stopTimeParam", OracleDbType.TimeStamp));
                    command.Parameters[2].Value = timeRange.StopTime;
                    // The ref cursor is declared as an output so that Fill below can read the
                    // cursor's rows into the DataSet.
                    command.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                    command.Parameters[3].Direction = ParameterDirection.Output;
                }
                else
                {
                    command.Parameters.Clear();
                    command.CommandText = "selectDigitalValue";
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add(new OracleParameter("digitalChannelRefParam", OracleDbType.Int64));
                    command.Parameters[0].Value = channel.DatabaseId;
                    command.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                    command.Parameters[1].Value = timeRange.StartTime;
                    command.Parameters.Add(new OracleParameter("stopTimeParam", OracleDbType.TimeStamp));
                    command.Parameters[2].Value = timeRange.StopTime;
                    command.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                    command.Parameters[3].Direction = ParameterDirection.Output;
                }

                using (var dataSet = new DataSet())
                {
                    // The DataSet locale is set to the invariant culture so its string comparisons
                    // and formatting do not depend on the machine's culture; every other reader
                    // here does the same.
                    dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                    using (var dataAdapter = new OracleDataAdapter(command))
                    {
                        dataAdapter.Fill(dataSet);
                    }

                    // If the procedure produced no result table, the channel is skipped and no
                    // update is issued for it.
                    if (dataSet.Tables.Count > 0)
                    {
                        List<BlobWithChecksum> blobWithChecksum = new List<BlobWithChecksum>();
                        foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                        {
                            // Each row stores its period as two timestamps plus two offsets kept
                            // as tick counts. For example, an offset column holding 36,000,000,000
                            // becomes a TimeSpan of one hour.
                            DateTime startTime = (DateTime)dataRow["startTime"];
                            TimeSpan startTimeOffset = new TimeSpan(Convert.ToInt64(dataRow["startTimeOffset"], System.Globalization.CultureInfo.InvariantCulture));
                            DateTime stopTime = (DateTime)dataRow["stopTime"];
                            TimeSpan stopTimeOffset = new TimeSpan(Convert.ToInt64(dataRow["stopTimeOffset"], System.Globalization.CultureInfo.InvariantCulture));
                            Period period = new Period(startTime, startTimeOffset, stopTime, stopTimeOffset);
                            int valueCount = Convert.ToInt32(dataRow["valueCount"], System.Globalization.CultureInfo.InvariantCulture);
                            byte[] value = (byte[])dataRow["value"];
                            var blob = new Blob(period, value, valueCount);
                            bool isChecksumValid = true;

                            // A blob whose stored crc differs from the recomputed one is still
                            // kept and passed on, only flagged as invalid. That flag later decides
                            // whether the crc written back is deliberately left wrong.
                            int dbChecksum = Convert.ToInt32(dataRow["crc"], System.Globalization.CultureInfo.InvariantCulture);
                            int calculatedChecksum = Checksum.CalculateChecksum(blob);

                            if (dbChecksum != calculatedChecksum)
                            {
                                isChecksumValid = false;
                            }

                            blobWithChecksum.Add(new BlobWithChecksum(blob, isChecksumValid));
                        }

                        // BlobDeleter receives every blob of the channel with its validity and the
                        // time range. It returns reduced blobs, each carrying its validity and the
                        // period it had before reduction, and only those are written back below.
                        IList<ReducedBlob> reducedBlobs = BlobDeleter.DeleteTimeRange(blobWithChecksum, timeRange, channel.IsAnalog);

                        if (channel.IsAnalog)
                        {
                            // Only CommandText changes here. CommandType is still StoredProcedure
                            // from the select above, and the parameters are rebuilt for every
                            // blob.
                            command.CommandText = "updateAnalogValue2";

                            foreach (ReducedBlob reducedBlob in reducedBlobs)
                            {
                                var blobToBeUpdated = reducedBlob.Blob.Blob;
                                // Example: a reduced blob whose recomputed checksum is 1000 is
                                // written with crc 1000 if it was valid, or with 1001 if it was
                                // read with a bad crc. A later read then recomputes 1000, sees the
                                // mismatch and still flags the blob. In the default unchecked
                                // context an increment of int.MaxValue wraps to int.MinValue,
                                // which still differs.
                                int updatedCrc = Checksum.CalculateChecksum(blobToBeUpdated);

                                if (!reducedBlob.Blob.IsChecksumValid)
                                {
                                    // If the CRC is invalid, the blob was taken from the database and we have to recalculate the checksum
                                    // after removing one byte - otherwise the CRC would become valid although parts of the blob are missing
                                    // (this is necessary because blobs are ringbuffers)
                                    updatedCrc++;
                                }

                                command.Parameters.Clear();
                                command.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                                command.Parameters[0].Value = blobToBeUpdated.Period.StartTime;
                                command.Parameters.Add(new OracleParameter("startTimeParamOffset", OracleDbType.Int64));
                                command.Parameters[1].Value = blobToBeUpdated.Period.StartTimeOffset.Ticks;
                                command.Parameters.Add(new OracleParameter("stopTimeParam", OracleDbType.TimeStamp));
                                command.Parameters[2].Value = blobToBeUpdated.Period.StopTime;
                                command.Parameters.Add(new OracleParameter("stopTimeParamOffset", OracleDbType.Int64));
                                command.Parameters[3].Value = blobToBeUpdated.Period.StopTimeOffset.Ticks;
                                command.Parameters.Add(new OracleParameter("valueCountParam", OracleDbType.Int32));
                                command.Parameters[4].Value = blobToBeUpdated.ValueCount;
                                // The blob parameter is sized to the byte array's length so that
                                // the whole buffer is sent.
                                command.Parameters.Add(new OracleParameter("valueParam", OracleDbType.Blob, blobToBeUpdated.Values.Length));  
                                command.Parameters[5].Value = blobToBeUpdated.Values;
                                command.Parameters.Add(new OracleParameter("crcParam", OracleDbType.Int32));
                                command.Parameters[6].Value = updatedCrc;
                                command.Parameters.Add(new OracleParameter("analogChannelRefParam", OracleDbType.Int64));
                                command.Parameters[7].Value = channel.DatabaseId;
                                // The start time the blob had before reduction is passed alongside
                                // its new period, so the procedure receives both the old start and
                                // the new bounds.
                                command.Parameters.Add(new OracleParameter("originalStartTimeParam", OracleDbType.TimeStamp));
                                command.Parameters[8].Value = reducedBlob.NonReducedTimeRange.StartTime;

                                command.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            // The digital branch builds the same nine parameters in the same order
                            // as the analog branch; only the procedure name and the channel
                            // reference parameter name differ.
                            command.CommandText = "updateDigitalValue2";

                            foreach (ReducedBlob reducedBlob in reducedBlobs)
                            {
                                var blobToBeUpdated = reducedBlob.Blob.Blob;
                                int updatedCrc = Checksum.CalculateChecksum(blobToBeUpdated);

                                if (!reducedBlob.Blob.IsChecksumValid)
                                {
                                    // If the CRC is invalid, the blob was taken from the database and we have to recalculate the checksum
                                    // after removing one byte - otherwise the CRC would become valid although parts of the blob are missing
                                    // (this is necessary because blobs are ringbuffers)
                                    updatedCrc++;
                                }

                                command.Parameters.Clear();
                                command.Parameters.Add(new OracleParameter("startTimeParam", OracleDbType.TimeStamp));
                                command.Parameters[0].Value = blobToBeUpdated.Period.StartTime;
                                command.Parameters.Add(new OracleParameter("startTimeParamOffset", OracleDbType.Int64));
                                command.Parameters[1].Value = blobToBeUpdated.Period.StartTimeOffset.Ticks;
                                command.Parameters.Add(new OracleParameter("stopTimeParam", OracleDbType.TimeStamp));
                                command.Parameters[2].Value = blobToBeUpdated.Period.StopTime;
                                command.Parameters.Add(new OracleParameter("stopTimeParamOffset", OracleDbType.Int64)); 
                                command.Parameters[3].Value = blobToBeUpdated.Period.StopTimeOffset.Ticks;
                                command.Parameters.Add(new OracleParameter("valueCountParam", OracleDbType.Int32));
                                command.Parameters[4].Value = blobToBeUpdated.ValueCount;
                                command.Parameters.Add(new OracleParameter("valueParam", OracleDbType.Blob, blobToBeUpdated.Values.Length));
                                command.Parameters[5].Value = blobToBeUpdated.Values;
                                command.Parameters.Add(new OracleParameter("crcParam", OracleDbType.Int32));
                                command.Parameters[6].Value = updatedCrc;
                                command.Parameters.Add(new OracleParameter("digitalChannelRefParam", OracleDbType.Int64));
                                command.Parameters[7].Value = channel.DatabaseId;
                                command.Parameters.Add(new OracleParameter("originalStartTimeParam", OracleDbType.TimeStamp));
                                command.Parameters[8].Value = reducedBlob.NonReducedTimeRange.StartTime;

                                command.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the time range for the specified configurationId.
        /// If there is no data in the database, then the period that was passed is retured.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="initialPeriod">The initial period (if there are no entries in the database, then this period will be used).</param>
        /// <param name="command">The command.</param>
        /// <returns>
        /// Earliest and latest timestamp of the specified configurationId.
        /// </returns>
        internal static IPeriod GetConfigurationRange(IBusinessEntity configuration, IPeriod initialPeriod, OracleCommand command)
        {
            // The two timestamps are InputOutput parameters. They go in holding the caller's
            // period and are read back after execution, so the result is whatever values the
            // procedure leaves in them.
            command.CommandText = "getConfigurationRange";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Clear();
            command.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Int64));
            command.Parameters[0].Value = configuration.DatabaseId;
            command.Parameters.Add(new OracleParameter("earliestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[1].Direction = ParameterDirection.InputOutput;
            command.Parameters[1].Value = initialPeriod.StartTime;
            command.Parameters.Add(new OracleParameter("latestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[2].Direction = ParameterDirection.InputOutput;
            command.Parameters[2].Value = initialPeriod.StopTime;
            command.ExecuteNonQuery();

            // After execution the provider hands back each timestamp as an OracleTimeStamp, and
            // .Value turns it into the DateTime used for the returned Period.
            var earliest = ((OracleTimeStamp)command.Parameters[1].Value).Value;
            var latest = ((OracleTimeStamp)command.Parameters[2].Value).Value;

            return new Period(earliest, latest);
        }

        /// <summary>
        /// Makes the same InputOutput round trip as GetConfigurationRange, but calls the
        /// getConfigurationRange2 procedure and is keyed by a raw database id instead of an entity;
        /// the returned Period is built from the two timestamps read back.
        /// </summary>
        internal static IPeriod GetPartialConfigurationRange(long databaseId, IPeriod initialPeriod, OracleCommand command)
        {
            command.CommandText = "getConfigurationRange2";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Clear();
            command.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Int64));
            command.Parameters[0].Value = databaseId;
            command.Parameters.Add(new OracleParameter("earliestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[1].Direction = ParameterDirection.InputOutput;
            command.Parameters[1].Value = initialPeriod.StartTime;
            command.Parameters.Add(new OracleParameter("latestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[2].Direction = ParameterDirection.InputOutput;
            command.Parameters[2].Value = initialPeriod.StopTime;
            command.ExecuteNonQuery();

            var earliest = ((OracleTimeStamp)command.Parameters[1].Value).Value;
            var latest = ((OracleTimeStamp)command.Parameters[2].Value).Value;

            return new Period(earliest, latest);
        }

        /// <summary>
        /// Checks three kinds of stored data in turn: channel data, analysis data and logbook data.
        /// For each kind it asks which time range the source configuration covers, then whether the
        /// target configuration has data of that kind inside that range, and it returns true at the
        /// first kind that answers yes. It returns false only when all three answers are zero.
        /// </summary>
        internal static bool IsOverlappingTimeSpan(long sourceConfigurationId, long targetConfigurationId, OracleCommand command)
        {
            // These two dates seed the InputOutput timestamps of all three range queries below.
            // The seed start is later than the seed stop, so the seed period is inverted.
            DateTime earliest = new DateTime(3000, 1, 1);
            DateTime latest = new DateTime(1753, 1, 1);

            IPeriod period = new Period(earliest, latest);

            // CommandType is set only here; each later stage changes CommandText and the
            // parameters but keeps StoredProcedure.
            command.CommandText = "getChannelDataRange";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Clear();
            command.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Int64));
            command.Parameters[0].Value = sourceConfigurationId;
            command.Parameters.Add(new OracleParameter("earliestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[1].Direction = ParameterDirection.InputOutput;
            command.Parameters[1].Value = period.StartTime;
            command.Parameters.Add(new OracleParameter("latestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[2].Direction = ParameterDirection.InputOutput;
            command.Parameters[2].Value = period.StopTime;
            command.ExecuteNonQuery();

            var sourceEarliest = ((OracleTimeStamp)command.Parameters[1].Value).Value;
            var sourceLatest = ((OracleTimeStamp)command.Parameters[2].Value).Value;

            var sourcePeriod = new Period(sourceEarliest, sourceLatest);

            // The target check takes the source range as plain inputs. The answer comes back
            // through a fourth, unnamed Int32 output parameter appended last, which relies on
            // ODP.NET binding parameters by position by default rather than by name.
            command.CommandText = "isChannelDataAvailable";
            command.Parameters.Clear();
            command.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Int64));
            command.Parameters[0].Value = targetConfigurationId;
            command.Parameters.Add(new OracleParameter("earliestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[1].Value = sourcePeriod.StartTime;
            command.Parameters.Add(new OracleParameter("latestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[2].Value = sourcePeriod.StopTime;

            int intAnswer;
            // The output parameter is disposed once its value has been read, and the next stage's
            // Parameters.Clear removes it from the command.
            using (var output = new OracleParameter())
            {
                output.DbType = DbType.Int32;
                output.Direction = ParameterDirection.Output;
                command.Parameters.Add(output);

                command.ExecuteNonQuery();

                intAnswer = (int)output.Value;
            }

            // Convert.ToBoolean on an int is true for any nonzero value, so answers of 1, 2 or -1
            // all count as an overlap and end the method early.
            var hasOverlap = Convert.ToBoolean(intAnswer, System.Globalization.CultureInfo.InvariantCulture);
            if (hasOverlap)
            {
                return true;
            }

            // The second stage repeats the range-then-check pattern for analysis data, again
            // seeded with the inverted period.
            command.CommandText = "getAnalysisDataRange";
            command.Parameters.Clear();
            command.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Int64));
            command.Parameters[0].Value = sourceConfigurationId;
            command.Parameters.Add(new OracleParameter("earliestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[1].Direction = ParameterDirection.InputOutput;
            command.Parameters[1].Value = period.StartTime;
            command.Parameters.Add(new OracleParameter("latestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[2].Direction = ParameterDirection.InputOutput;
            command.Parameters[2].Value = period.StopTime;
            command.ExecuteNonQuery();

            sourceEarliest = ((OracleTimeStamp)command.Parameters[1].Value).Value;
            sourceLatest = ((OracleTimeStamp)command.Parameters[2].Value).Value;

            sourcePeriod = new Period(sourceEarliest, sourceLatest);

            command.CommandText = "isAnalysisDataAvailable";
            command.Parameters.Clear();
            command.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Int64));
            command.Parameters[0].Value = targetConfigurationId;
            command.Parameters.Add(new OracleParameter("earliestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[1].Value = sourcePeriod.StartTime;
            command.Parameters.Add(new OracleParameter("latestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[2].Value = sourcePeriod.StopTime;

            using (var output = new OracleParameter())
            {
                output.DbType = DbType.Int32;
                output.Direction = ParameterDirection.Output;
                command.Parameters.Add(output);

                command.ExecuteNonQuery();

                intAnswer = (int)output.Value;
            }

            hasOverlap = Convert.ToBoolean(intAnswer, System.Globalization.CultureInfo.InvariantCulture);
            if (hasOverlap)
            {
                return true;
            }

            // The third and last stage covers logbook data. Its answer is returned directly, so
            // false here means none of the three kinds overlapped.
            command.CommandText = "getLogbookDataRange";
            command.Parameters.Clear();
            command.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Int64));
            command.Parameters[0].Value = sourceConfigurationId;
            command.Parameters.Add(new OracleParameter("earliestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[1].Direction = ParameterDirection.InputOutput;
            command.Parameters[1].Value = period.StartTime;
            command.Parameters.Add(new OracleParameter("latestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[2].Direction = ParameterDirection.InputOutput;
            command.Parameters[2].Value = period.StopTime;
            command.ExecuteNonQuery();

            sourceEarliest = ((OracleTimeStamp)command.Parameters[1].Value).Value;
            sourceLatest = ((OracleTimeStamp)command.Parameters[2].Value).Value;

            sourcePeriod = new Period(sourceEarliest, sourceLatest);

            command.CommandText = "isLogbookDataAvailable";
            command.Parameters.Clear();
            command.Parameters.Add(new OracleParameter("configurationId", OracleDbType.Int64));
            command.Parameters[0].Value = targetConfigurationId;
            command.Parameters.Add(new OracleParameter("earliestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[1].Value = sourcePeriod.StartTime;
            command.Parameters.Add(new OracleParameter("latestTimestamp", OracleDbType.TimeStamp));
            command.Parameters[2].Value = sourcePeriod.StopTime;

            using (var output = new OracleParameter())
            {
                output.DbType = DbType.Int32;
                output.Direction = ParameterDirection.Output;
                command.Parameters.Add(output);

                command.ExecuteNonQuery();

                intAnswer = (int)output.Value;
            }

            return Convert.ToBoolean(intAnswer, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Creates the plant node with the specified parameters.
        /// </summary>
        /// <param name="parentId">The parent plant node id.</param>
        /// <param name="name">The plantnode name.</param>
        /// <param name="type">The plantNodeType.</param>
        /// <param name="deviceOrConfigurationId">The device or configuration id.</param>
        /// <param name="command">The command.</param>
        /// <returns>
        /// The generated PlantNode.</returns>
        internal static IPlantNode CreatePlantNodeAddTo(long parentId, string name, Common.Interfaces.Enums.PlantNodeType type, long deviceOrConfigurationId, OracleCommand command)
        {
            // The insert statement from ORResources receives four inputs bound by position in the
            // order parent id, name, type, linked id, followed by the output that receives the
            // generated id. This order must match the placeholders in Sql_InsertPlantNode.
            command.CommandText = ORResources.Sql_InsertPlantNode;
            command.Parameters.Clear();
            command.Parameters.Add(":parentId", parentId);
            // The name is bound explicitly as NVarchar2; for the other inputs ODP.NET infers the
            // Oracle type from the .NET value.
            command.Parameters.Add(":name", OracleDbType.NVarchar2, name, ParameterDirection.Input);
            command.Parameters.Add(":plantNodeType", (int)type);
            command.Parameters.Add(":deviceOrConfigurationId", deviceOrConfigurationId);

            int id;
            using (var returnValue = new OracleParameter())
            {
                returnValue.DbType = DbType.Decimal;
                returnValue.Direction = ParameterDirection.Output;
                command.Parameters.Add(returnValue);
                command.ExecuteNonQuery();

                // The output is declared as Decimal, so its boxed value is unboxed as decimal
                // first and then narrowed to int. C# unboxing must name the exact boxed type, so a
                // direct int cast of the object would throw InvalidCastException.
                id = (int)(decimal)returnValue.Value;
            }

            // The returned node is a new in-memory object with only id, name, type and linked id
            // set; it is not attached to any parent object or added to any Children list here.
            var result = new global::Jalvirio.Fdm.Common.BusinessEntities.PlantNode() { DatabaseId = id, Name = name, PlantNodeType = type, DeviceOrConfigurationId = deviceOrConfigurationId };
            return result;
        }

        /// <summary>
        /// Gets the configurations for the specified device.
        /// </summary>
        /// <param name="deviceId">The device database id.</param>
        /// <param name="command">The command.</param>
        /// <returns>
        /// Configurations for the device.
        /// </returns>
        internal static DatabaseResultList<IConfiguration> GetConfigurationsForDevice(long deviceId, OracleCommand command)
        {
            // This prepares a select for configurations by device reference and passes the command
            // to GetConfigurations. That method executes the select and then reuses the same
            // command for the child queries, so the command text does not survive this call.
            command.Parameters.Clear();
            command.CommandText = ORResources.Sql_SelectConfigurationsForDevice;
            command.Parameters.Add(":deviceRef", deviceId);
            return GetConfigurations(command);
        }

        /// <summary>
        /// Gets the configurations.
        /// </summary>
        /// <param name="databaseId">The database id.</param>
        /// <param name="command">The command.</param>
        /// <returns>
        /// The configuration.</returns>
        internal static DatabaseResultList<IConfiguration> GetConfiguration(long databaseId, OracleCommand command)
        {
            // Delegates to GetConfigurations in the same way as GetConfigurationsForDevice, but
            // selects by configuration id; the create methods in this class read Results[0] from
            // the list it returns.
            command.Parameters.Clear();
            command.CommandText = ORResources.Sql_SelectConfigurationById;
            command.Parameters.Add(":id", databaseId);
            return GetConfigurations(command);
        }

        /// <summary>
        /// Gets the complete PlantNode tree for a device.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        /// <param name="command">The command.</param>
        /// <returns>
        /// Device root plant node.
        /// </returns>
        internal static IPlantNode GetDeviceNodeWithChildren(long deviceId, OracleCommand command)
        {
            // The first query finds the plant node linked to the device, matched by the linked id
            // together with the Device node type.
            command.CommandText = ORResources.Sql_SelectPlantNodeForDeviceOrConfiguration;
            command.Parameters.Clear();
            command.Parameters.Add(":deviceOrConfigurationId", deviceId);
            command.Parameters.Add(":plantNodeType", (int)Common.Interfaces.Enums.PlantNodeType.Device);

            using (var dataSet = new DataSet())
            {
                dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                using (var dataAdapter = new OracleDataAdapter(command))
                {
                    dataAdapter.Fill(dataSet);
                }

                // If the query produced no result table, the method returns null.
                if (dataSet.Tables.Count > 0)
                {
                    var plantNode = new Jalvirio.Fdm.Common.BusinessEntities.PlantNode();
                    // Only the first row is used, even if the query returned more.
                    var row = dataSet.Tables[0].Rows[0];
                    plantNode.DatabaseId = Convert.ToInt32(row["id"], System.Globalization.CultureInfo.InvariantCulture);
                    // A null name column becomes an empty string, as it does in the other readers
                    // here.
                    plantNode.Name = row.IsNull("name") ? string.Empty : (string)row["name"];
                    plantNode.PlantNodeType = Common.Interfaces.Enums.PlantNodeType.Device;
                    plantNode.DeviceOrConfigurationId = deviceId;

                    // The second query runs on the same command and DataSet and loads only the
                    // direct children of that node. Grandchildren are not read, so the returned
                    // tree is at most two levels deep.
                    command.CommandText = ORResources.Sql_SelectChildPlantNode;
                    command.Parameters.Clear();
                    command.Parameters.Add(":parentId", plantNode.DatabaseId);
                    // Clear drops the rows of the first result but keeps its table, so the second
                    // Fill adds the child rows into the same Tables[0] that the loop below reads.
                    // The device node's values were already copied out above.
                    dataSet.Clear();
                    using (var dataAdapter = new OracleDataAdapter(command))
                    {
                        dataAdapter.Fill(dataSet);
                    }

                    foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                    {
                        var child = new Jalvirio.Fdm.Common.BusinessEntities.PlantNode();
                        child.DatabaseId = Convert.ToInt32(dataRow["id"], System.Globalization.CultureInfo.InvariantCulture);
                        child.Name = dataRow.IsNull("name") ? string.Empty : (string)dataRow["name"];
                        // plantNodeType arrives as a boxed Int16 and must be unboxed as short
                        // before Enum.ToObject turns it into the enum; a column of any other .NET
                        // type would make this cast throw.
                        child.PlantNodeType = (Common.Interfaces.Enums.PlantNodeType)Enum.ToObject(typeof(Common.Interfaces.Enums.PlantNodeType), (short)dataRow["plantNodeType"]);
                        child.DeviceOrConfigurationId = Convert.ToInt64(dataRow["deviceOrConfigurationRef"], System.Globalization.CultureInfo.InvariantCulture);
                        plantNode.Children.Add(child);
                        // Links are set in both directions: the child goes into the parent's
                        // Children, and the parent into the child's Parent.
                        child.Parent = plantNode;
                    }

                    return plantNode;
                }

                return null;
            }
        }

        /// <summary>
        /// Creates a configuration if not already exist and returns that recent (new/existing) one.
        /// </summary>
        /// <param name="device">The device to add the configuration to.</param>
        /// <param name="configInfo">The new configurationId to be added to the device.</param>
        /// <param name="command">The command.</param>
        /// <returns>
        /// Newly created configurationId, or the existing one if it already existed.
        /// </returns>
        internal static IConfiguration CreateIfNewConfiguration(IDevice device, ConfigurationInfo configInfo, OracleCommand command)
        {
            // An in-memory configuration is built from configInfo first. It serves as the value
            // compared against stored candidates and, if none matches, as the object that is
            // inserted and returned.
            var configuration = new global::Jalvirio.Fdm.Common.BusinessEntities.Configuration();
            configuration.Tag = configInfo.Tag;
            configuration.Number = configInfo.ConfigNumber;
            configuration.DataIntegrity = configInfo.DataIntegrity;
            configuration.TimeZone = configInfo.TimeZone;
            configuration.Flags = configInfo.Flags;
            configuration.AddChannels(configInfo.Channels);
            configuration.AddBatchSettings(configInfo.BatchSettings);
            configuration.AddLimits(configInfo.Limits); 
            configuration.AddReportTypes(configInfo.ReportTypes);
            // The checksum is taken after all child collections are added and before any database
            // id is assigned. It is stored with the configuration row inserted further down.
            int crc = Checksum.CalculateChecksum(configuration);
            
            // The lock statement from ORResources runs before the lookup, so the search for an
            // existing configuration and any insert below both happen after it.
            command.CommandText = ORResources.Sql_LockConfigurationTable;
            command.ExecuteNonQuery();
      
            command.CommandText = ORResources.Sql_SelectExistingConfiguration;
            command.Parameters.Clear();
            command.Parameters.Add(":deviceRef", OracleDbType.Int64, device.DatabaseId, ParameterDirection.Input);
            command.Parameters.Add(":tag", OracleDbType.NVarchar2, configuration.Tag, ParameterDirection.Input);
            // The tag is bound twice in a row. Under ODP.NET's default positional binding each
            // placeholder takes the next parameter, so this list must follow the placeholder order
            // of Sql_SelectExistingConfiguration exactly.
            command.Parameters.Add(":tag", OracleDbType.NVarchar2, configuration.Tag, ParameterDirection.Input);
            command.Parameters.Add(":dataIntegrity", (byte)configuration.DataIntegrity);
            command.Parameters.Add(":configNumber", configuration.Number);

            DataSet dataSet = new DataSet();
            try
            {
                dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                using (var dataAdapter = new OracleDataAdapter(command))
                {
                    dataAdapter.Fill(dataSet);
                }

                // Each returned row is a candidate found with the device, tag, data integrity and
                // number parameters above. Its full configuration, including children, is loaded
                // and compared, and the first candidate that is Equal is returned as read from the
                // database.
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dataSet.Tables[0].Rows)
                    {
                        // The candidate's id is written into the new configuration before the
                        // comparison; if no candidate matches, the insert below overwrites it.
                        configuration.DatabaseId = Convert.ToInt64(dr["id"], System.Globalization.CultureInfo.InvariantCulture);
                        // GetConfiguration reuses the command and replaces its text and
                        // parameters. The loop is not affected because the candidate rows are
                        // already held in the DataSet it iterates.
                        DatabaseResultList<IConfiguration> testConfiguration = GetConfiguration(configuration.DatabaseId, command);

                        if (configuration.Equals(testConfiguration.Results[0]))
                        {
                            return testConfiguration.Results[0];
                        }
                    }
                }
            }
            finally
            {
                // The DataSet is disposed on every path, including the early return from inside
                // the loop.
                dataSet.Dispose();
            }

            // No equal configuration exists, so a new row is inserted. It stores the crc computed
            // above, and the generated id arrives through the trailing output parameter.
            command.CommandText = ORResources.Sql_InsertConfiguration;
            command.Parameters.Clear();
            command.Parameters.Add(":deviceRef", OracleDbType.Long, device.DatabaseId, ParameterDirection.Input);
            command.Parameters.Add(":tag", OracleDbType.NVarchar2, configuration.Tag, ParameterDirection.Input);
            command.Parameters.Add(":configNumber", configuration.Number);
            command.Parameters.Add(":timezone", OracleDbType.Int32, (int)configuration.TimeZone, ParameterDirection.Input);
            command.Parameters.Add(":flags", OracleDbType.Int32, (int)configuration.Flags, ParameterDirection.Input);
            command.Parameters.Add(":dataIntegrity", (byte)configuration.DataIntegrity);
            command.Parameters.Add(":crc", crc);

            using (var returnValue = new OracleParameter())
            {
                returnValue.DbType = DbType.Decimal;
                returnValue.Direction = ParameterDirection.Output;
                command.Parameters.Add(returnValue);
                command.ExecuteNonQuery();

                // From here on the configuration carries the new row's id, which every child
                // insert below depends on; this is why the configuration row is written first.
                configuration.DatabaseId = (long)(decimal)returnValue.Value;
            }

            // The new configuration gets a plant node named configInfo.PlantNodeName under the
            // device's plant node; GetDeviceNodeWithChildren is used here only for that node's id.
            var plantNode = GetDeviceNodeWithChildren(device.DatabaseId, command);
            CreatePlantNodeAddTo(plantNode.DatabaseId, configInfo.PlantNodeName, Common.Interfaces.Enums.PlantNodeType.Configuration, configuration.DatabaseId, command);

            // The in-memory device gains the configuration before its child rows are written, so
            // if a later insert throws, the device object already lists it.
            device.Configurations.Add(configuration);

            // Channels and batch settings are inserted from configInfo, while limits and report
            // types below are read from the configuration's own collections. Each insert writes
            // the generated id back onto the object it was given.
            foreach (var channel in configInfo.Channels)
            {
                if (channel.IsAnalog)
                {
                    AddAnalogChannel(configuration.DatabaseId, (IAnalogChannel)channel, command);
                }
                else
                {
                    AddDigitalChannel(configuration.DatabaseId, (IDigitalChannel)channel, command);
                }
            }

            foreach (var batchSetting in configInfo.BatchSettings)
            {
                AddBatchSettings(configuration.DatabaseId, batchSetting, command);
            }

            foreach (var limit in configuration.Limits)
            {
                AddLimit(configuration.DatabaseId, limit, command);
            }

            // Add Report Types
            foreach (var reportType in configuration.ReportTypes)
            {
                AddReportType(configuration.DatabaseId, reportType, command);
            }

            return configuration;
        }

        /// <summary>
        /// Creates a configuration if not already exist and returns that recent (new/existing) one.
        /// This method ignores the UNITIQUE constraint on (CONFIGURATION_REF, CHANNEL_NUMBER). The corresponding missing
        /// channels will be appended to the configuration.
        /// </summary>
        /// <param name="device">The device to add the configuration to.</param>
        /// <param name="configInfo">The new configurationId to be added to the device.</param>
        /// <param name="command">The command.</param>
        /// <returns>
        /// Newly created configurationId, or the existing one if it already existed or a slightly modified one.
        /// </returns>
        internal static IConfiguration CreateConfigurationIgnoreChannels(IDevice device, ConfigurationInfo configInfo, OracleCommand command)
        {
            // Builds the same candidate and checksum as CreateIfNewConfiguration, but runs the
            // lookup without the lock statement and also accepts a stored configuration that
            // differs only in its channels.
            var configuration = new global::Jalvirio.Fdm.Common.BusinessEntities.Configuration();
            configuration.Tag = configInfo.Tag;
            configuration.Number = configInfo.ConfigNumber;
            configuration.DataIntegrity = configInfo.DataIntegrity;
            configuration.AddChannels(configInfo.Channels);
            configuration.AddBatchSettings(configInfo.BatchSettings);
            configuration.AddLimits(configInfo.Limits);
            configuration.AddReportTypes(configInfo.ReportTypes);
            configuration.TimeZone = configInfo.TimeZone;
            configuration.Flags = configInfo.Flags;
            int crc = Checksum.CalculateChecksum(configuration);

            command.CommandText = ORResources.Sql_SelectExistingConfiguration;
            command.Parameters.Clear();
            command.Parameters.Add(":deviceRef", OracleDbType.Int64, device.DatabaseId, ParameterDirection.Input);
            command.Parameters.Add(":tag", OracleDbType.NVarchar2, configuration.Tag, ParameterDirection.Input);
            command.Parameters.Add(":tag", OracleDbType.NVarchar2, configuration.Tag, ParameterDirection.Input);
            command.Parameters.Add(":dataIntegrity", (byte)configuration.DataIntegrity);
            command.Parameters.Add(":configNumber", configuration.Number);

            using (DataSet dataSet = new DataSet())
            {
                dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                using (var dataAdapter = new OracleDataAdapter(command))
                {
                    dataAdapter.Fill(dataSet);
                }

                // For each candidate row, an exact match is returned as read, and a match apart
                // from the channels is extended with the missing channels and returned. Any other
                // candidate is skipped; if all are skipped, a new configuration is inserted below.
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dataSet.Tables[0].Rows)
                    {
                        configuration.DatabaseId = Convert.ToInt64(dr["id"], System.Globalization.CultureInfo.InvariantCulture);
                        DatabaseResultList<IConfiguration> tempResult = GetConfiguration(configuration.DatabaseId, command);
                        var theConfiguration = tempResult.Results[0];

                        if (configuration.Equals(theConfiguration))
                        {
                            return theConfiguration;
                        }
                        
                        // On a partial match the returned object carries the stored channels plus
                        // every incoming channel not already present, and only those missing
                        // channels are inserted. No batch setting, limit or report type rows are
                        // written on this path.
                        if (configuration.EqualsIgnoreChannels(theConfiguration))
                        {
                            // The channel list is rebuilt from the stored channels, so existing
                            // channels keep their stored numbers and ids.
                            configuration.ClearChannelList();
                            configuration.AddChannels(theConfiguration.Channels);

                            // highestChannelNumber lasts across all incoming channels and only
                            // grows. Example: stored channels are numbered 1, 2 and 5, and of the
                            // incoming channels A, B and C only A matches channel 2. The scan for
                            // A stops at the match with highest at 2. B matches nothing and its
                            // scan sees 5, so B gets 6 and is appended. C's scan then also sees 6,
                            // so C gets 7. With no stored channels, the first new channel gets 1.
                            int highestChannelNumber = 0;
                            foreach (IChannel newChannel in configInfo.Channels)
                            {
                                bool isExistingChannel = false;

                                foreach (IChannel channel in configuration.Channels)
                                {
                                    if (highestChannelNumber < channel.ChannelNumber)
                                    {
                                        highestChannelNumber = channel.ChannelNumber;
                                    }

                                    // Matching ignores the channel number, so an incoming channel
                                    // equal to a stored one apart from its number counts as
                                    // existing and is neither renumbered nor inserted.
                                    if (newChannel.EqualsIgnoreChannelNumber(channel))
                                    {
                                        isExistingChannel = true;
                                        break;
                                    }
                                }

                                if (!isExistingChannel)
                                {
                                    // The number is set on the incoming channel object before the
                                    // insert, so the stored row and the returned list both carry
                                    // it.
                                    newChannel.ChannelNumber = highestChannelNumber + 1;

                                    // Save channel to db
                                    if (newChannel.IsAnalog)
                                    {
                                        AddAnalogChannel(theConfiguration.DatabaseId, (IAnalogChannel)newChannel, command);
                                    }
                                    else
                                    {
                                        AddDigitalChannel(theConfiguration.DatabaseId, (IDigitalChannel)newChannel, command);
                                    }

                                    // Modify "returned configuration object" (add new channels)
                                    configuration.Channels.Add(newChannel);
                                }
                            }

                            // Modify device object not to break device-configuration reference
                            for (int i = 0; i < device.Configurations.Count; i++)
                            {
                                var config = device.Configurations[i];
                                // The device's entry with the same id is replaced by the returned
                                // object; if the device holds no configuration with that id, the
                                // device is left unchanged.
                                if (config.DatabaseId == configuration.DatabaseId)
                                {
                                    device.Configurations[i] = configuration;
                                    break;
                                }
                            }

                            return configuration;
                        }
                    }
                }
            }

            // If no candidate matched even apart from its channels, the same insert sequence as in
            // CreateIfNewConfiguration follows, storing the crc computed at the start.
            command.CommandText = ORResources.Sql_InsertConfiguration;
            command.Parameters.Clear();
            command.Parameters.Add(":deviceRef", OracleDbType.Int64, device.DatabaseId, ParameterDirection.Input);
            command.Parameters.Add(":tag", OracleDbType.NVarchar2, configuration.Tag, ParameterDirection.Input);
            command.Parameters.Add(":configNumber", configuration.Number);
            command.Parameters.Add(":timezone", OracleDbType.Int32, (int)configuration.TimeZone, ParameterDirection.Input);
            command.Parameters.Add(":flags", OracleDbType.Int32, (int)configuration.Flags, ParameterDirection.Input);
            command.Parameters.Add(":dataIntegrity", (byte)configuration.DataIntegrity);
            command.Parameters.Add(":crc", crc);

            using (var returnValue = new OracleParameter())
            {
                returnValue.DbType = DbType.Decimal;
                returnValue.Direction = ParameterDirection.Output;
                command.Parameters.Add(returnValue);
                command.ExecuteNonQuery();

                configuration.DatabaseId = (long)(decimal)returnValue.Value;
            }

            // As in CreateIfNewConfiguration, the plant node is created after the configuration
            // row and before its channels, and the device gains the configuration before any child
            // rows are written.
            var plantNode = GetDeviceNodeWithChildren(device.DatabaseId, command);
            CreatePlantNodeAddTo(plantNode.DatabaseId, configInfo.PlantNodeName, Common.Interfaces.Enums.PlantNodeType.Configuration, configuration.DatabaseId, command);

            device.Configurations.Add(configuration);

            foreach (var channel in configInfo.Channels)
            {
                if (channel.IsAnalog)
                {
                    AddAnalogChannel(configuration.DatabaseId, (IAnalogChannel)channel, command);
                }
                else
                {
                    AddDigitalChannel(configuration.DatabaseId, (IDigitalChannel)channel, command);
                }
            }

            foreach (var batchSetting in configInfo.BatchSettings)
            {
                AddBatchSettings(configuration.DatabaseId, batchSetting, command);
            }

            foreach (var limit in configuration.Limits)
            {
                AddLimit(configuration.DatabaseId, limit, command);
            }

            // Add Report Types
            foreach (var reportType in configuration.ReportTypes)
            {
                AddReportType(configuration.DatabaseId, reportType, command);
            }

            return configuration;
        }

        /// <summary>
        /// Gets the plant node root id.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="transaction">The transaction.</param>
        /// <returns>Root Id of the plant node.</returns>
        /// <exception cref="Jalvirio.Fdm.Common.Interfaces.Exceptions.DatabaseException">Thrown if no plant node root id exists in the database.</exception>
        internal static int GetPlantNodeRootId(OracleConnection connection, OracleTransaction transaction)
        {
            // Unlike the other methods, this one creates and disposes its own command on the given
            // connection and sets it to the given transaction, so no caller's command is changed.
            using (OracleCommand command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = ORResources.Sql_SelectPlantNodeRootId;
                using (var dataSet = new DataSet())
                {
                    dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                    using (var dataAdapter = new OracleDataAdapter(command))
                    {
                        dataAdapter.Fill(dataSet);
                    }

                    // The result is the id from the first returned row; a missing table or an
                    // empty one falls through to the exception below.
                    if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                    {
                        var row = dataSet.Tables[0].Rows[0];
                        return Convert.ToInt32(row["id"], System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }

            throw new DatabaseException(ORResources.Txt_PlantNodeRootIdNotFound);
        }

        /// <summary>
        /// Removes the node and all child nodes from the database (First every child then the parent node is removed).
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="command">The command.</param>
        internal static void RemoveRootFirst(IPlantNode node, OracleCommand command)
        {
            // Removal is post-order: each child subtree is removed before its parent's row.
            // Example: for a root R with child A, which has child B, rows are deleted in the order
            // B, A, R. A null Children collection is treated as a leaf.
            if (node.Children != null)
            {
                foreach (var child in node.Children)
                {
                    RemoveRootFirst(child, command);
                }
            }

            // Text and parameters are set again after the recursion, because the recursive calls
            // overwrote them on the shared command.
            command.CommandText = ORResources.Sql_RemovePlantNodeById;
            command.Parameters.Clear();
            command.Parameters.Add(":id", node.DatabaseId);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes the template node and all child nodes from the database (First every child then the parent node is removed).
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="command">The command.</param>
        internal static void RemoveTemplateRootFirst(ITemplateNode node, OracleCommand command)
        {
            // The walk is the same post-order one as in RemoveRootFirst, but over template nodes.
            if (node.Children != null)
            {
                foreach (var child in node.Children)
                {
                    RemoveTemplateRootFirst(child, command);
                }
            }

            command.CommandText = ORResources.Sql_RemoveTemplateNodeById;
            command.Parameters.Clear();
            command.Parameters.Add(":id", node.DatabaseId);
            command.ExecuteNonQuery();

            // For a visualization template node, the separate visualization template record
            // referenced by VisualizationTemplateRef is also deleted, right after the node's own
            // row.
            if (node.NodeType == Common.Interfaces.Enums.TemplateNodeType.VisualizationTemplate)
            {
                command.CommandText = ORResources.Sql_RemoveVisualizationTemplateById;
                command.Parameters.Clear();
                command.Parameters.Add(":templateId", node.VisualizationTemplateRef);
                command.ExecuteNonQuery();
            }
        }
        #endregion

        #region Static Private Methods

        /// <summary>
        /// Gets the batch settings.
        /// </summary>
        /// <param name="configurationId">The configurationId id.</param>
        /// <param name="command">The command.</param>
        /// <returns>
        /// The batch settings.</returns>
        private static DatabaseResultList<IBatchSetting> GetBatchSettings(long configurationId, OracleCommand command)
        {
            // The validity flag covers the whole list: one mismatching row makes it false for
            // every setting returned.
            IList<IBatchSetting> list = new List<IBatchSetting>();
            bool isChecksumValid = true;
            command.CommandText = ORResources.Sql_SelectBatchSettings;
            command.Parameters.Clear();
            command.Parameters.Add(":configurationRef", configurationId);
            using (var dataSet = new DataSet())
            {
                dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                using (var dataAdapter = new OracleDataAdapter(command))
                {
                    dataAdapter.Fill(dataSet);
                }

                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                    {
                        var batchSetting = new Jalvirio.Fdm.Common.BusinessEntities.BatchSetting();
                        batchSetting.DatabaseId = Convert.ToInt64(dataRow["id"], System.Globalization.CultureInfo.InvariantCulture);
                        // Convert.ToUInt16 throws OverflowException for a stored number below 0 or
                        // above 65535.
                        batchSetting.Number = Convert.ToUInt16(dataRow["numr"], System.Globalization.CultureInfo.InvariantCulture);
                        batchSetting.Description = dataRow.IsNull("description") ? string.Empty : (string)dataRow["description"];
                        batchSetting.Flags = Convert.ToInt32(dataRow["flags"], System.Globalization.CultureInfo.InvariantCulture);
                        // dataIntegrity arrives as a boxed Int16, so it is unboxed as short before
                        // the enum conversion.
                        batchSetting.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (short)dataRow["dataIntegrity"]);

                        int dbChecksum = Convert.ToInt32(dataRow["crc"], System.Globalization.CultureInfo.InvariantCulture);
                        // The checksum is computed while the batch setting has no channel groups
                        // attached yet.
                        int calcuatedChecksum = Checksum.CalculateChecksum(batchSetting);
                        if (dbChecksum != calcuatedChecksum)
                        {
                            isChecksumValid = false;
                        }

                        list.Add(batchSetting);
                    }

                    // Groups are loaded in a second pass after all rows are read, and each
                    // GetGroup call reuses the command. Channel groups carry no checksum, so they
                    // never change the validity flag.
                    foreach (Jalvirio.Fdm.Common.BusinessEntities.BatchSetting batchSetting in list)
                    {
                        batchSetting.AddRange(GetGroup(batchSetting.DatabaseId, command));
                    }
                }
            }

            return new DatabaseResultList<IBatchSetting>(list, isChecksumValid);
        }

        /// <summary>
        /// Gets the configurations from a command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// The configurations.</returns>
        private static DatabaseResultList<IConfiguration> GetConfigurations(OracleCommand command)
        {
            // Whatever select the caller placed on the command is executed and each row is mapped
            // to a configuration. Channels, batch settings, limits and report types are then
            // loaded for each one with further queries on the same command.
            using (var dataSet = new DataSet())
            {
                dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                using (var dataAdapter = new OracleDataAdapter(command))
                {
                    dataAdapter.Fill(dataSet);
                }

                // With no result table the method returns null rather than an empty list; a table
                // with zero rows gives an empty list whose flag is true.
                if (dataSet.Tables.Count > 0)
                {
                    IList<IConfiguration> configurations = new List<IConfiguration>();
                    bool isChecksumValid = true;
                    foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                    {
                        var configuration = new Jalvirio.Fdm.Common.BusinessEntities.Configuration();
                        configuration.DatabaseId = Convert.ToInt64(dataRow["id"], System.Globalization.CultureInfo.InvariantCulture);
                        configuration.Tag = dataRow.IsNull("tag") ? string.Empty : (string)dataRow["tag"];
                        configuration.Number = Convert.ToInt64(dataRow["configNumber"], System.Globalization.CultureInfo.InvariantCulture);
                        // Timezone and flags go through Convert.ToInt32, which accepts whatever
                        // numeric type the provider returns, while dataIntegrity is unboxed
                        // directly as short.
                        configuration.TimeZone = (ConfigurationTimeZone)Enum.ToObject(typeof(ConfigurationTimeZone), Convert.ToInt32(dataRow["timezone"], System.Globalization.CultureInfo.InvariantCulture));
                        configuration.Flags = (ConfigurationFlags)Enum.ToObject(typeof(ConfigurationFlags), Convert.ToInt32(dataRow["flags"], System.Globalization.CultureInfo.InvariantCulture));
                        configuration.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (short)dataRow["dataIntegrity"]);

                        int dbChecksum = Convert.ToInt32(dataRow["crc"], System.Globalization.CultureInfo.InvariantCulture);
                        // As with batch settings, the configuration's checksum is computed before
                        // any children are added to it.
                        int calcuatedChecksum = Checksum.CalculateChecksum(configuration);
                        if (dbChecksum != calcuatedChecksum)
                        {
                            isChecksumValid = false;
                        }

                        configurations.Add(configuration);
                    }

                    // Children are loaded in a second pass over the finished list, and each loader
                    // replaces the command's text and parameters.
                    foreach (Jalvirio.Fdm.Common.BusinessEntities.Configuration configuration in configurations)
                    {
                        var channelList = GetChannels(configuration.DatabaseId, command);
                        configuration.AddChannels(channelList.Results);

                        // The final flag is false if the configuration row or any of its channel,
                        // batch setting or limit lists had a mismatch; report types have no
                        // checksum and cannot make it false.
                        if (!channelList.IsChecksumValid)
                        {
                            isChecksumValid = false;
                        }

                        var batchSettingsList = GetBatchSettings(configuration.DatabaseId, command);
                        configuration.AddBatchSettings(batchSettingsList.Results);
                        if (!batchSettingsList.IsChecksumValid)
                        {
                            isChecksumValid = false;
                        }

                        // Add Limits
                        var limitsList = GetLimits(configuration.DatabaseId, command);
                        configuration.AddLimits(limitsList.Results);
                        if (!limitsList.IsChecksumValid)
                        {
                            isChecksumValid = false;
                        }

                        var reportTypeList = GetReportTypes(configuration.DatabaseId, command);
                        configuration.AddReportTypes(reportTypeList);
                    }

                    return new DatabaseResultList<IConfiguration>(configurations, isChecksumValid);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the Channels.
        /// </summary>
        /// <param name="configurationId">The configurationId id.</param>
        /// <param name="command">The command.</param>
        /// <returns>
        /// Channels with validity indicator.</returns>
        private static DatabaseResultList<IChannel> GetChannels(long configurationId, OracleCommand command)
        {
            // Two queries run for the same configuration, analog channels first and digital
            // channels second. Both are returned in one list in that order, with a single validity
            // flag covering both.
            bool isChecksumValid = true;
            IList<IChannel> channels = new List<IChannel>();
            command.CommandText = ORResources.Sql_SelectAnalogChannels;
            command.Parameters.Clear();
            command.Parameters.Add(":configurationRef", configurationId);
            using (var dataSet = new DataSet())
            {
                dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                using (var dataAdapter = new OracleDataAdapter(command))
                {
                    dataAdapter.Fill(dataSet);
                }

                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                    {
                        var channel = new Jalvirio.Fdm.Common.BusinessEntities.AnalogChannel();
                        channel.DatabaseId = Convert.ToInt64(dataRow["id"], System.Globalization.CultureInfo.InvariantCulture);
                        channel.ChannelNumber = Convert.ToInt32(dataRow["channelNumber"], System.Globalization.CultureInfo.InvariantCulture);
                        channel.Tag = dataRow.IsNull("tag") ? string.Empty : (string)dataRow["tag"];
                        channel.MeasurementUnit = dataRow.IsNull("unit") ? string.Empty : (string)dataRow["unit"];
                        channel.ProcessValue = dataRow.IsNull("processValue") ? string.Empty : (string)dataRow["processValue"];
                        channel.Precision = Convert.ToByte(dataRow["precision"], System.Globalization.CultureInfo.InvariantCulture);
                        channel.AnalogValueType = (AnalogChannelValueType)Enum.ToObject(typeof(AnalogChannelValueType), (short)dataRow["typeFlag"]);
                        // The stored integration byte is passed through DatabaseHelper.ByteToBool;
                        // AddAnalogChannel writes this column with BoolToByte, and scale is
                        // written with FloatToInt and read here with IntToFloat.
                        channel.IsIntegration = (DatabaseHelper.ByteToBool(Convert.ToByte(dataRow["integration"], System.Globalization.CultureInfo.InvariantCulture)));
                        channel.IntegrationDimension = dataRow.IsNull("integrationDim") ? string.Empty : (string)dataRow["integrationDim"];
                        channel.StandardUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(dataRow["standardUnit"], System.Globalization.CultureInfo.InvariantCulture));
                        channel.GuiUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(dataRow["guiUnit"], System.Globalization.CultureInfo.InvariantCulture));
                        // Formats are read with Convert.ToByte and units with Convert.ToInt32,
                        // matching the byte and int casts that AddAnalogChannel uses when writing
                        // them.
                        channel.StandardFormat = (AutoRanging.FormatId)Enum.ToObject(typeof(AutoRanging.FormatId), Convert.ToByte(dataRow["standardFormat"], System.Globalization.CultureInfo.InvariantCulture));
                        channel.GuiFormat = (AutoRanging.FormatId)Enum.ToObject(typeof(AutoRanging.FormatId), Convert.ToByte(dataRow["guiFormat"], System.Globalization.CultureInfo.InvariantCulture));
                        channel.Scale = DatabaseHelper.IntToFloat(Convert.ToInt32(dataRow["scale"], System.Globalization.CultureInfo.InvariantCulture));
                        channel.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (short)dataRow["dataIntegrity"]);

                        int dbChecksum = Convert.ToInt32(dataRow["crc"], System.Globalization.CultureInfo.InvariantCulture);
                        int calcuatedChecksum = Checksum.CalculateChecksum(channel);
                        if (dbChecksum != calcuatedChecksum)
                        {
                            isChecksumValid = false;
                        }

                        channels.Add(channel);
                    }
                }
            }

            // The second query runs on the same command; the configuration reference parameter is
            // added again because Clear removed it.
            command.CommandText = ORResources.Sql_SelectDigitalChannels;
            command.Parameters.Clear();
            command.Parameters.Add(":configurationRef", configurationId);
            using (var dataSet = new DataSet())
            {
                dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                using (var dataAdapter = new OracleDataAdapter(command))
                {
                    dataAdapter.Fill(dataSet);
                }

                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                    {
                        var channel = new Jalvirio.Fdm.Common.BusinessEntities.DigitalChannel();
                        channel.DatabaseId = Convert.ToInt64(dataRow["id"], System.Globalization.CultureInfo.InvariantCulture);
                        channel.ChannelNumber = Convert.ToInt32(dataRow["channelNumber"], System.Globalization.CultureInfo.InvariantCulture);
                        channel.Tag = dataRow.IsNull("tag") ? string.Empty : (string)dataRow["tag"];
                        channel.LowStateText = dataRow.IsNull("lowStateText") ? string.Empty : (string)dataRow["lowStateText"];
                        channel.HighStateText = dataRow.IsNull("highStateText") ? string.Empty : (string)dataRow["highStateText"];
                        channel.MeasurementUnit = dataRow.IsNull("unit") ? string.Empty : (string)dataRow["unit"];
                        channel.DigitalValueType = (DigitalChannelValueType)Enum.ToObject(typeof(DigitalChannelValueType), (short)dataRow["typeFlag"]);
                        channel.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (short)dataRow["dataIntegrity"]);

                        int dbChecksum = Convert.ToInt32(dataRow["crc"], System.Globalization.CultureInfo.InvariantCulture);
                        int calcuatedChecksum = Checksum.CalculateChecksum(channel);
                        if (dbChecksum != calcuatedChecksum)
                        {
                            isChecksumValid = false;
                        }

                        channels.Add(channel);
                    }
                }
            }

            return new DatabaseResultList<IChannel>(channels, isChecksumValid);
        }

        /// <summary>
        /// Gets the limit settings.
        /// </summary>
        /// <param name="configurationId">The configurationId id.</param>
        /// <param name="command">The command.</param>
        /// <returns>
        /// The limit settings.</returns>
        private static DatabaseResultList<ILimit> GetLimits(long configurationId, OracleCommand command)
        {
            IList<ILimit> list = new List<ILimit>();
            bool isChecksumValid = true;
            command.CommandText = ORResources.Sql_SelectLimitSettings;
            command.Parameters.Clear();
            command.Parameters.Add(":configurationRef", configurationId);
            using (var dataSet = new DataSet())
            {
                dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                using (var dataAdapter = new OracleDataAdapter(command))
                {
                    dataAdapter.Fill(dataSet);
                }

                // This reader checks only that a result table exists; an empty table yields an
                // empty list with a true flag.
                if (dataSet.Tables.Count > 0)
                {
                    foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                    {
                        var limit = new Jalvirio.Fdm.Common.BusinessEntities.Limit();
                        limit.DatabaseId = Convert.ToInt64(dataRow["id"], System.Globalization.CultureInfo.InvariantCulture);
                        limit.Number = Convert.ToUInt16(dataRow["limitNumber"], System.Globalization.CultureInfo.InvariantCulture);
                        limit.Mode = Convert.ToByte(dataRow["limitMode"], System.Globalization.CultureInfo.InvariantCulture);
                        limit.Description = dataRow.IsNull("limitName") ? string.Empty : (string)dataRow["limitName"];
                        // dataIntegrity is read here with Convert.ToByte rather than an Int16
                        // unbox, so any numeric column type is accepted.
                        limit.DataIntegrity = (global::Jalvirio.Fdm.Common.Interfaces.Enums.DataIntegrityType)Enum.ToObject(typeof(global::Jalvirio.Fdm.Common.Interfaces.Enums.DataIntegrityType), Convert.ToByte(dataRow["dataIntegrity"], System.Globalization.CultureInfo.InvariantCulture));

                        int dbChecksum = Convert.ToInt32(dataRow["crc"], System.Globalization.CultureInfo.InvariantCulture);
                        int calcuatedChecksum = Checksum.CalculateChecksum(limit);
                        if (dbChecksum != calcuatedChecksum)
                        {
                            isChecksumValid = false;
                        }

                        list.Add(limit);
                    }
                }
            }

            return new DatabaseResultList<ILimit>(list, isChecksumValid);
        }

        /// <summary>
        /// Returns all report types that are selected for a configuration.
        /// </summary>
        /// <param name="configurationId">Configuration, for which the report types shall be returned.</param>
        /// <param name="command">Database command to execute.</param>
        /// <returns>
        /// All report types, that are selected for the specified configuration.
        /// </returns>
        private static IList<IAnalysis> GetReportTypes(long configurationId, OracleCommand command)
        {
            // Report types are read without any checksum, and the parameter is typed explicitly as
            // Int64 rather than inferred from the value.
            IList<IAnalysis> list = new List<IAnalysis>();
            command.CommandText = ORResources.Sql_SelectReportTypes;
            command.Parameters.Clear();
            command.Parameters.Add(new OracleParameter(":configurationRef", OracleDbType.Int64));
            command.Parameters[0].Value = configurationId;
            using (var dataSet = new DataSet())
            {
                dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                using (var dataAdapter = new OracleDataAdapter(command))
                {
                    dataAdapter.Fill(dataSet);
                }

                if (dataSet.Tables.Count > 0)
                {
                    foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                    {
                        long databaseId = Convert.ToInt64(dataRow["id"], System.Globalization.CultureInfo.InvariantCulture);
                        Common.Interfaces.Enums.AnalysisType analysisType = (Common.Interfaces.Enums.AnalysisType)Enum.ToObject(typeof(Common.Interfaces.Enums.AnalysisType), Convert.ToInt32(dataRow["analysisMode"], System.Globalization.CultureInfo.InvariantCulture));
                        int analysisFlag = Convert.ToInt32(dataRow["analysisFlag"], System.Globalization.CultureInfo.InvariantCulture);

                        // Each Analysis is constructed from its mode and flag, and its database id
                        // is set afterwards.
                        var analysis = new Jalvirio.Fdm.Common.BusinessEntities.Analysis(analysisType, analysisFlag);
                        analysis.DatabaseId = databaseId;
                        list.Add(analysis);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Gets the group.
        /// </summary>
        /// <param name="batchSettingsId">The batch settings id.</param>
        /// <param name="command">The command.</param>
        /// <returns>
        /// The channel groups.</returns>
        private static IList<IChannelGroup> GetGroup(long batchSettingsId, OracleCommand command)
        {
            // The groups of one batch setting are read first; a second pass then fills each
            // group's ChannelInGroup list with a further query on the same command.
            IList<IChannelGroup> list = new List<IChannelGroup>();
            command.CommandText = ORResources.Sql_SelectChannelGroups;
            command.Parameters.Clear();
            command.Parameters.Add(":batchSettingsRef", batchSettingsId);
            using (var dataSet = new DataSet())
            {
                dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                using (var dataAdapter = new OracleDataAdapter(command))
                {
                    dataAdapter.Fill(dataSet);
                }

                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                    {
                        var channelGroup = new Jalvirio.Fdm.Common.BusinessEntities.ChannelGroup();
                        channelGroup.Name = dataRow.IsNull("name") ? string.Empty : (string)dataRow["name"];
                        channelGroup.Number = Convert.ToUInt16(dataRow["groupNumber"], System.Globalization.CultureInfo.InvariantCulture);
                        channelGroup.DatabaseId = Convert.ToInt64(dataRow["id"], System.Globalization.CultureInfo.InvariantCulture);
                        list.Add(channelGroup);
                    }

                    foreach (Jalvirio.Fdm.Common.BusinessEntities.ChannelGroup channel in list)
                    {
                        channel.ChannelInGroup = GetChannelsInGroup(channel.DatabaseId, command);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Gets the channels in a group.
        /// </summary>
        /// <param name="groupId">The channel group id.</param>
        /// <param name="command">The command.</param>
        /// <returns>
        /// The channels in a group.</returns>
        private static IList<IChannelNumber> GetChannelsInGroup(long groupId, OracleCommand command)
        {
            var list = new List<IChannelNumber>();
            command.CommandText = ORResources.Sql_SelectChannelInGroup;
            command.Parameters.Clear();
            command.Parameters.Add(":groupRef", groupId);
            using (var dataSet = new DataSet())
            {
                dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                using (var dataAdapter = new OracleDataAdapter(command))
                {
                    dataAdapter.Fill(dataSet);
                }

                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                    {
                        int channelNumber = Convert.ToInt32(dataRow["channelNumber"], System.Globalization.CultureInfo.InvariantCulture);
                        // channelType arrives as a boxed Int16; it is unboxed as Int16 and then
                        // narrowed to byte for DatabaseHelper.IsAnalogChannel. AddChannelInGroup
                        // writes this column as 0 for analog and 1 for digital.
                        byte channelType = (byte)(Int16)dataRow["channelType"];
                        bool isAnalogChannel = DatabaseHelper.IsAnalogChannel(channelType);
                        list.Add(new Jalvirio.Fdm.Common.BusinessEntities.ChannelNumber(channelNumber, isAnalogChannel));
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Adds the analog channel.
        /// </summary>
        /// <param name="configurationId">The configurationId id.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="command">The command.</param>
        private static void AddAnalogChannel(long configurationId, IAnalogChannel channel, OracleCommand command)
        {
            // Fifteen inputs are bound in order, then the crc, then the unnamed output that
            // receives the generated id; this order must match the placeholders of
            // Sql_InsertAnalogChannel.
            command.CommandText = ORResources.Sql_InsertAnalogChannel;
            command.Parameters.Clear();
            command.Parameters.Add(":configurationRef", OracleDbType.Long, configurationId, ParameterDirection.Input);
            command.Parameters.Add(":channelNumber", OracleDbType.Long, channel.ChannelNumber, ParameterDirection.Input);
            command.Parameters.Add(":tag", OracleDbType.NVarchar2, channel.Tag, ParameterDirection.Input);
            command.Parameters.Add(":unit", OracleDbType.NVarchar2, channel.MeasurementUnit, ParameterDirection.Input);
            command.Parameters.Add(":processValue", OracleDbType.NVarchar2, channel.ProcessValue, ParameterDirection.Input);
            command.Parameters.Add(":precision", channel.Precision);
            command.Parameters.Add(":typeFlag", (byte)channel.AnalogValueType);
            command.Parameters.Add(":integration", DatabaseHelper.BoolToByte(channel.IsIntegration));
            command.Parameters.Add(":integrationDim", OracleDbType.NVarchar2, channel.IntegrationDimension, ParameterDirection.Input);
            command.Parameters.Add(":scale", DatabaseHelper.FloatToInt(channel.Scale));
            command.Parameters.Add(":standardUnit", (int)channel.StandardUnit);
            command.Parameters.Add(":guiUnit", (int)channel.GuiUnit);
            command.Parameters.Add(":standardFormat", (byte)channel.StandardFormat);
            command.Parameters.Add(":guiFormat", (byte)channel.GuiFormat);
            command.Parameters.Add(":dataIntegrity", (byte)channel.DataIntegrity);
            
            // The checksum is calculated from the channel before its new DatabaseId is assigned
            // below.
            int crc = Checksum.CalculateChecksum(channel);
            command.Parameters.Add(":crc", crc);

            using (var returnValue = new OracleParameter())
            {
                returnValue.DbType = DbType.Decimal;
                returnValue.Direction = ParameterDirection.Output;
                command.Parameters.Add(returnValue);
                command.ExecuteNonQuery();

                // The generated id is written back onto the channel object passed in.
                channel.DatabaseId = (long)(decimal)returnValue.Value;
            }
        }

        /// <summary>
        /// Adds the digital channel.
        /// </summary>
        /// <param name="configurationId">The configurationId id.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="command">The command.</param>
        private static void AddDigitalChannel(long configurationId, IDigitalChannel channel, OracleCommand command)
        {
            // Follows the same pattern as AddAnalogChannel with the digital columns: eight inputs,
            // then the crc, then the output for the new id.
            command.CommandText = ORResources.Sql_InsertDigitalChannel;
            command.Parameters.Clear();
            command.Parameters.Add(":configurationRef", OracleDbType.Long, configurationId, ParameterDirection.Input);
            command.Parameters.Add(":channelNumber", channel.ChannelNumber);
            command.Parameters.Add(":tag", OracleDbType.NVarchar2, channel.Tag, ParameterDirection.Input);
            command.Parameters.Add(":lowStateText", OracleDbType.NVarchar2, channel.LowStateText, ParameterDirection.Input);
            command.Parameters.Add(":highStateText", OracleDbType.NVarchar2, channel.HighStateText, ParameterDirection.Input);
            command.Parameters.Add(":unit", OracleDbType.NVarchar2, channel.MeasurementUnit, ParameterDirection.Input);
            command.Parameters.Add(":typeFlag", (byte)channel.DigitalValueType);
            command.Parameters.Add(":dataIntegrity", (byte)channel.DataIntegrity);

            int crc = Checksum.CalculateChecksum(channel);
            command.Parameters.Add(":crc", crc);

            using (var returnValue = new OracleParameter())
            {
                returnValue.DbType = DbType.Decimal;
                returnValue.Direction = ParameterDirection.Output;
                command.Parameters.Add(returnValue);
                command.ExecuteNonQuery();

                channel.DatabaseId = (long)(decimal)returnValue.Value;
            }
        }

        /// <summary>
        /// Adds the batch settings.
        /// </summary>
        /// <param name="configurationId">The configurationId id.</param>
        /// <param name="batchSetting">The batch setting.</param>
        /// <param name="command">The command.</param>
        private static void AddBatchSettings(long configurationId, IBatchSetting batchSetting, OracleCommand command)
        {
            // The batch setting is inserted and the generated id stored on it; each of its channel
            // groups is then inserted under that id, which is why the groups can only be written
            // after the id is known.
            command.CommandText = ORResources.Sql_InsertBatchSetting;
            command.Parameters.Clear();
            command.Parameters.Add(":configurationRef", configurationId);
            // Number is sent as int; GetBatchSettings reads it back with Convert.ToUInt16.
            command.Parameters.Add(":numr", (int)batchSetting.Number);
            command.Parameters.Add(":description", OracleDbType.NVarchar2, batchSetting.Description, ParameterDirection.Input);
            command.Parameters.Add(":flags", batchSetting.Flags);
            command.Parameters.Add(":dataIntegrity", (byte)batchSetting.DataIntegrity);
            int crc = Checksum.CalculateChecksum(batchSetting);
            command.Parameters.Add(":crc", crc);

            using (var returnValue = new OracleParameter())
            {
                returnValue.DbType = DbType.Decimal;
                returnValue.Direction = ParameterDirection.Output;
                command.Parameters.Add(returnValue);
                command.ExecuteNonQuery();

                batchSetting.DatabaseId = (long)(decimal)returnValue.Value;
                // AddChannelGroup clears the command's parameters, so the output parameter is
                // already off the command by the time this using block disposes it.
                foreach (IChannelGroup group in batchSetting.Groups)
                {
                    AddChannelGroup(batchSetting.DatabaseId, group, command);
                }
            }
        }

        /// <summary>
        /// Adds the channel group.
        /// </summary>
        /// <param name="batchSettingId">The batch setting id.</param>
        /// <param name="group">The group.</param>
        /// <param name="command">The command.</param>
        private static void AddChannelGroup(long batchSettingId, IChannelGroup group, OracleCommand command)
        {
            // The group is inserted and the generated id stored on it; then one row is inserted
            // under that id for each channel number in the group.
            command.CommandText = ORResources.Sql_InsertChannelGroup;
            command.Parameters.Clear();
            command.Parameters.Add(":batchSettingsRef", batchSettingId);
            command.Parameters.Add(":name", OracleDbType.NVarchar2, group.Name, ParameterDirection.Input);
            command.Parameters.Add(":groupNumber", (int)group.Number);

            using (var returnValue = new OracleParameter())
            {
                returnValue.DbType = DbType.Decimal;
                returnValue.Direction = ParameterDirection.Output;
                command.Parameters.Add(returnValue);
                command.ExecuteNonQuery();

                group.DatabaseId = (long)(decimal)returnValue.Value;

                foreach (IChannelNumber channelInGroup in group.ChannelInGroup)
                {
                    AddChannelInGroup(group.DatabaseId, channelInGroup, command);
                }
            }
        }

        /// <summary>
        /// Adds the channel in group.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <param name="channelInGroup">The channel in group.</param>
        /// <param name="command">The command.</param>
        private static void AddChannelInGroup(long groupId, IChannelNumber channelInGroup, OracleCommand command)
        {
            command.CommandText = ORResources.Sql_InsertChannelInGroup;
            command.Parameters.Clear();
            command.Parameters.Add(":groupRef", groupId);
            command.Parameters.Add(":channelNumber", channelInGroup.Number);
            // Besides the number, only the channel's kind is stored: 0 for analog and 1 for
            // digital. No id is returned for these rows.
            command.Parameters.Add(":channelType", channelInGroup.IsAnalog ? (byte)0 : (byte)1);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Adds the limit.
        /// </summary>
        /// <param name="configurationId">The configurationId id.</param>
        /// <param name="limit">The limit.</param>
        /// <param name="command">The command.</param>
        private static void AddLimit(long configurationId, ILimit limit, OracleCommand command)
        {
            // The checksum is taken before any parameter is bound and before the new id is
            // assigned to the limit.
            int crc = Checksum.CalculateChecksum(limit);

            command.CommandText = ORResources.Sql_InsertLimitSetting;
            command.Parameters.Clear();
            command.Parameters.Add(":configurationRef", configurationId);
            // The number is converted to int for binding; GetLimits reads it back with
            // Convert.ToUInt16.
            command.Parameters.Add(":limitNumber", Convert.ToInt32(limit.Number, System.Globalization.CultureInfo.InvariantCulture));
            command.Parameters.Add(":limitName", OracleDbType.NVarchar2, limit.Description, ParameterDirection.Input);
            command.Parameters.Add(":limitMode", limit.Mode);
            command.Parameters.Add(":dataIntegrity", (byte)limit.DataIntegrity);
            command.Parameters.Add(":crc", crc);

            using (var returnValue = new OracleParameter())
            {
                returnValue.DbType = DbType.Decimal;
                returnValue.Direction = ParameterDirection.Output;
                command.Parameters.Add(returnValue);
                command.ExecuteNonQuery();

                // Convert.ToInt64 is used here rather than the (long)(decimal) unboxing of the
                // other inserts, so it also accepts a boxed value that is not a decimal.
                limit.DatabaseId = Convert.ToInt64(returnValue.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Adds the report type.
        /// </summary>
        /// <param name="configurationId">The configurationId id.</param>
        /// <param name="analysis">The analysis.</param>
        /// <param name="command">The command.</param>
        private static void AddReportType(long configurationId, IAnalysis analysis, OracleCommand command)
        {
            // Inputs are created with explicit Oracle types and set by index, then the unnamed
            // output for the generated id is appended as the fourth parameter; no crc is stored
            // for report types.
            command.CommandText = ORResources.Sql_InsertReportType;
            command.Parameters.Clear();
            command.Parameters.Add(new OracleParameter(":configurationRef", OracleDbType.Int64));
            command.Parameters[0].Value = configurationId;

            command.Parameters.Add(new OracleParameter(":analysisMode", OracleDbType.Int32));
            command.Parameters[1].Value = (int)analysis.AnalysisType;

            command.Parameters.Add(new OracleParameter(":analysisFlag", OracleDbType.Int32));
            command.Parameters[2].Value = analysis.AnalysisFlag;

            using (var returnValue = new OracleParameter())
            {
                returnValue.DbType = DbType.Decimal;
                returnValue.Direction = ParameterDirection.Output;
                command.Parameters.Add(returnValue);
                command.ExecuteNonQuery();

                analysis.DatabaseId = Convert.ToInt64(returnValue.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        #endregion
    }
}
