/*
 * Stores and loads devices, configurations with their channels, batch settings, limits and report
 * types, plant nodes and measurement blobs in SQL Server, through stored procedures or SQL text
 * from MSResources. Most helpers share a SqlCommand passed in by the caller and clear and refill
 * its text and parameters. Each result set is therefore loaded into a DataSet before a nested
 * helper reuses the command. Reads go from GetConfiguration into GetConfigurations and its child
 * loaders, comparing each stored crc with Checksum. Writes insert a configuration, then its plant
 * node, then its children, each row with a fresh crc.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using AutoRanging;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Resources;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    internal static class SqlServerStructuralDatabaseLayerHelper
    {
        /// <summary>
        /// Overwrites the device row through the updateDevice procedure. It sends every mapped
        /// field plus a checksum computed over the device before any parameter is built. The caller
        /// owns the command and its connection; this method only replaces the command's text, type
        /// and parameters and runs it once.
        /// </summary>
        internal static void UpdateDevice(SqlCommand command, IDevice device)
        {
            // Calculate checksum
            var crc = Checksum.CalculateChecksum(device);

            // CommandType is set here because the shared command may still be in Text mode from a
            // resource-SQL helper. Parameters.Clear drops whatever the previous call left on the
            // command.
            command.CommandText = "updateDevice";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Clear();
            command.Parameters.Add(new SqlParameter("@idParam", SqlDbType.BigInt));
            // Parameters are addressed by position, so each Value must follow its own Add in this
            // order. Adding a parameter in the middle would shift every later index, for example
            // the crc at index 10.
            command.Parameters[0].Value = device.DatabaseId;
            command.Parameters.Add(new SqlParameter("@nameParam", SqlDbType.NVarChar));
            command.Parameters[1].Value = device.Name;
            command.Parameters.Add(new SqlParameter("@versionNumberParam", SqlDbType.NVarChar));
            command.Parameters[2].Value = device.VersionNumber;
            command.Parameters.Add(new SqlParameter("@onlineSettingParam", SqlDbType.NVarChar));
            // The settings string is read through CommunicationSetting, so the device must have
            // one; a null CommunicationSetting throws here before anything is executed.
            command.Parameters[3].Value = device.CommunicationSetting.Settings;
            command.Parameters.Add(new SqlParameter("@orderCodeParam", SqlDbType.NVarChar));
            command.Parameters[4].Value = device.OrderCode;
            command.Parameters.Add(new SqlParameter("@orderIdentParam", SqlDbType.NVarChar));
            command.Parameters[5].Value = device.OrderIdent;
            command.Parameters.Add(new SqlParameter("@programInfoParam", SqlDbType.NVarChar));
            command.Parameters[6].Value = device.ProgramInformation;
            command.Parameters.Add(new SqlParameter("@enpVersionParam", SqlDbType.NVarChar));
            command.Parameters[7].Value = device.EnpVersion;
            command.Parameters.Add(new SqlParameter("@manufacturerIdParam", SqlDbType.Int));
            command.Parameters[8].Value = device.ManufacturerIdent;
            command.Parameters.Add(new SqlParameter("@statusParam", SqlDbType.Int));
            // The status enum goes in as its integer value to fit the Int parameter type.
            command.Parameters[9].Value = (int)device.Status;
            command.Parameters.Add(new SqlParameter("@crcParam", SqlDbType.Int));
            command.Parameters[10].Value = crc;
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes one configuration through the deleteConfiguration procedure, passing only its
        /// id; which related rows go with it is decided inside the procedure.
        /// </summary>
        internal static void DeleteConfiguration(long configurationId, SqlCommand command)
        {
            //Delete Configuration
            command.CommandText = "deleteConfiguration";
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.Clear();
            command.Parameters.Add(new SqlParameter("configurationId", SqlDbType.BigInt));
            command.Parameters[0].Value = configurationId;
            // A CommandTimeout of 0 lets the call wait without limit. The setting stays on the
            // shared command, so later calls made with the same command also run without a
            // timeout.
            command.CommandTimeout = 0;

            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Loads the stored value blobs of each channel of the configuration for the time range and
        /// checks each blob's crc. BlobDeleter.DeleteTimeRange then cuts the range out, and every
        /// returned blob is written back with an update procedure. Channels are handled one at a
        /// time with the same command, alternating between a select and a run of updates. The
        /// configuration object itself is not changed.
        /// </summary>
        internal static void DeleteMeasurements(IConfiguration configuration, IPeriod timeRange, SqlCommand command)
        {
            foreach (var channel in configuration.Channels)
            {
                #region get relevant records in database tables

                //set command text depending on if channel is analog or digital
                if (channel.IsAnalog)
                {
                    // The select is keyed by the channel's database id and bounded by the range's
                    // StartTime and StopTime, sent as plain DateTime values without their offsets.
                    command.Parameters.Clear();
                    command.CommandText = "selectAnalogValue";
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add(new SqlParameter("@analogChannelRef", SqlDbType.BigInt));
                    command.Parameters[0].Value = channel.DatabaseId;
                    command.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                    command.Parameters[1].Value = timeRange.StartTime;
                    command.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                    command.Parameters[2].Value = timeRange.StopTime;
                }
                else
                {
                    // The digital branch differs from the analog one only in the procedure name
                    // and the name of the channel reference parameter.
                    command.Parameters.Clear();
                    command.CommandText = "selectDigitalValue";
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add(new SqlParameter("@digitalChannelRef", SqlDbType.BigInt));
                    command.Parameters[0].Value = channel.DatabaseId;
                    command.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                    command.Parameters[1].Value = timeRange.StartTime;
                    command.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                    command.Parameters[2].Value = timeRange.StopTime;
                }

                //Load the rows
                using (var ds = new DataSet())
                {

                    // Invariant culture keeps the DataSet's culture-sensitive sorting and string
                    // comparison independent of the machine's regional settings.
                    ds.Locale = CultureInfo.InvariantCulture;

                    using (var tableAdapter = new SqlDataAdapter(command))
                    {
                        // Fill runs the select and buffers every row before the loop below. This
                        // is what lets the same command be rewritten for the update calls further
                        // down.
                        tableAdapter.Fill(ds);
                    }

                    #endregion

                    // When the select yields no result table, nothing is deleted or updated for
                    // this channel and the loop moves on to the next one.
                    if (ds.Tables.Count > 0)
                    {
                        #region create list with records for deletion

                        // Collects every loaded blob of this channel, valid or not, so
                        // DeleteTimeRange sees the complete stored coverage.
                        var databaseRecordsForDeletion = new List<BlobWithChecksum>();


                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            var start = (DateTime)row["startTime"];
                            // Offsets are stored as tick counts in bigint columns and rebuilt into
                            // TimeSpans; for example, a +01:00 offset is 36,000,000,000 ticks.
                            // Each row's start and stop pair is then combined into one Period.
                            var startOffset = new TimeSpan((long)row["startTimeOffset"]);
                            var stop = (DateTime)row["stopTime"];
                            var stopOffset = new TimeSpan((long)row["stopTimeOffset"]);
                            var period = new Period(start, startOffset, stop, stopOffset);
                            // valueCount must be an int column and value a varbinary column. A
                            // NULL in either makes these casts throw, which aborts the whole
                            // method.
                            var valueCount = (int)row["valueCount"];
                            var values = (byte[])row["value"];

                            var blob = new Blob(period, values, valueCount);
                            var isCrcValid = true;
                            var actualCrc = (int)row["crc"];
                            // A blob whose stored crc differs from the recomputed one is still
                            // passed on. Its flag is set to false so the mismatch can be carried
                            // into the rewritten record.
                            var calculatedCrc = Checksum.CalculateChecksum(blob);
                            if (actualCrc != calculatedCrc)
                            {
                                isCrcValid = false;
                            }
                            databaseRecordsForDeletion.Add(new BlobWithChecksum(blob, isCrcValid));
                        }

                        #endregion

                        #region update the database records

                        // DeleteTimeRange receives every loaded blob with its checksum flag, the
                        // range to remove and whether the channel is analog. It returns the
                        // records to write back, each holding the reduced blob and its range
                        // before reduction.
                        var recordsForUpdateDatabase = BlobDeleter.DeleteTimeRange(databaseRecordsForDeletion, timeRange, channel.IsAnalog);

                        if (channel.IsAnalog)
                        {
                            // CommandType is still StoredProcedure from the select above, so only
                            // the text changes; the nine parameters are rebuilt for each record.
                            command.CommandText = "updateAnalogValue2";
                            foreach (var blobForUpdateDatabase in recordsForUpdateDatabase)
                            {
                                // The update record wraps a BlobWithChecksum, which in turn wraps
                                // the blob itself; the flag on the middle layer decides the crc
                                // below.
                                IBlob blob = blobForUpdateDatabase.Blob.Blob;
                                var crc = Checksum.CalculateChecksum(blob);
                                if (!blobForUpdateDatabase.Blob.IsChecksumValid)
                                {
                                    // Adding one makes the stored crc differ from the recomputed
                                    // one. A blob that failed its check therefore keeps failing on
                                    // the next read instead of being revalidated by the rewrite.
                                    // Unless overflow checking is enabled for the build,
                                    // int.MaxValue wraps to int.MinValue, which still differs.
                                    crc++;
                                }

                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                                command.Parameters[0].Value = blob.Period.StartTime;
                                command.Parameters.Add(new SqlParameter("@startTimeOffset", SqlDbType.BigInt));
                                command.Parameters[1].Value = blob.Period.StartTimeOffset.Ticks;
                                command.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                                command.Parameters[2].Value = blob.Period.StopTime;
                                command.Parameters.Add(new SqlParameter("@stopTimeOffset", SqlDbType.BigInt));
                                command.Parameters[3].Value = blob.Period.StopTimeOffset.Ticks;
                                command.Parameters.Add(new SqlParameter("@valueCount", SqlDbType.Int));
                                command.Parameters[4].Value = blob.ValueCount;
                                command.Parameters.Add(new SqlParameter("@value", SqlDbType.VarBinary));
                                // The VarBinary parameter's Size is set to the blob's byte count,
                                // for example 2,048 for a 2,048-byte array, so the declared length
                                // matches the array being sent.
                                command.Parameters[5].Size = blob.Values.Length;
                                command.Parameters[5].Value = blob.Values;
                                command.Parameters.Add(new SqlParameter("@crc", SqlDbType.Int));
                                command.Parameters[6].Value = crc;
                                command.Parameters.Add(new SqlParameter("@analogChannelRef", SqlDbType.BigInt));
                                command.Parameters[7].Value = channel.DatabaseId;
                                command.Parameters.Add(new SqlParameter("@originalStartTime", SqlDbType.DateTime));
                                // Besides the new, possibly narrowed period, the procedure
                                // receives the start time the row had before reduction. That start
                                // can differ from the new StartTime when the front of the blob was
                                // cut away.
                                command.Parameters[8].Value = blobForUpdateDatabase.NonReducedTimeRange.StartTime;

                                // One update is executed per returned record; stored blobs that
                                // BlobDeleter did not return are not touched by this loop.
                                command.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            // Same write-back as the analog branch, using the digital update
                            // procedure and the digital channel reference parameter; the crc
                            // increment for invalid blobs applies here too.
                            command.CommandText = "updateDigitalValue2";
                            foreach (var blobForUpdateDatabase in recordsForUpdateDatabase)
                            {
                                IBlob blob = blobForUpdateDatabase.Blob.Blob;
                                var crc = Checksum.CalculateChecksum(blob);
                                if (!blobForUpdateDatabase.Blob.IsChecksumValid)
                                {
                                    crc++;
                                }

                                command.Parameters.Clear();
                                command.Parameters.Add(new SqlParameter("@startTime", SqlDbType.DateTime));
                                command.Parameters[0].Value = blob.Period.StartTime;
                                command.Parameters.Add(new SqlParameter("@startTimeOffset", SqlDbType.BigInt));
                                command.Parameters[1].Value = blob.Period.StartTimeOffset.Ticks;
                                command.Parameters.Add(new SqlParameter("@stopTime", SqlDbType.DateTime));
                                command.Parameters[2].Value = blob.Period.StopTime;
                                command.Parameters.Add(new SqlParameter("@stopTimeOffset", SqlDbType.BigInt));
                                command.Parameters[3].Value = blob.Period.StopTimeOffset.Ticks;
                                command.Parameters.Add(new SqlParameter("@valueCount", SqlDbType.Int));
                                command.Parameters[4].Value = blob.ValueCount;
                                command.Parameters.Add(new SqlParameter("@value", SqlDbType.VarBinary));
                                command.Parameters[5].Size = blob.Values.Length;
                                command.Parameters[5].Value = blob.Values;
                                command.Parameters.Add(new SqlParameter("@crc", SqlDbType.Int));
                                command.Parameters[6].Value = crc;
                                command.Parameters.Add(new SqlParameter("@digitalChannelRef", SqlDbType.BigInt));
                                command.Parameters[7].Value = channel.DatabaseId;
                                command.Parameters.Add(new SqlParameter("@originalStartTime", SqlDbType.DateTime));
                                command.Parameters[8].Value = blobForUpdateDatabase.NonReducedTimeRange.StartTime;

                                command.ExecuteNonQuery();
                            }
                        }

                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Asks getConfigurationRange for the configuration's time range. It seeds the two in-out
        /// timestamps with the given period and returns whatever the procedure leaves in them. Only
        /// DatabaseId is read from the entity.
        /// </summary>
        internal static IPeriod GetConfigurationRange(IBusinessEntity configuration, IPeriod initialPeriod, SqlCommand command)
        {
            command.CommandText = "getConfigurationRange";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Clear();
            command.Parameters.Add(new SqlParameter("configurationId", SqlDbType.BigInt));
            command.Parameters[0].Value = configuration.DatabaseId;

            command.Parameters.Add(new SqlParameter("earliestTimestamp", SqlDbType.DateTime));
            // InputOutput lets the procedure both read the seed value and write its result into
            // the same parameter, which is read back after ExecuteNonQuery.
            command.Parameters[1].Direction = ParameterDirection.InputOutput;
            command.Parameters[1].Value = initialPeriod.StartTime;
            command.Parameters.Add(new SqlParameter("latestTimestamp", SqlDbType.DateTime));
            command.Parameters[2].Direction = ParameterDirection.InputOutput;
            command.Parameters[2].Value = initialPeriod.StopTime;

            command.ExecuteNonQuery();

            //Process values
            var earliestTimestamp = (DateTime)command.Parameters[1].Value;
            // If the procedure sets either timestamp to NULL, the Value is DBNull and these casts
            // throw InvalidCastException.
            var latestTimestamp = (DateTime)command.Parameters[2].Value;
            return new Period(earliestTimestamp, latestTimestamp);
        }

        /// <summary>
        /// Same round trip as GetConfigurationRange, but against getConfigurationRange2 and with
        /// the configuration given only by its database id.
        /// </summary>
        internal static IPeriod GetPartialConfigurationRange(long databaseId, IPeriod initialPeriod, SqlCommand command)
        {
            command.CommandText = "getConfigurationRange2";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Clear();
            command.Parameters.Add(new SqlParameter("configurationId", SqlDbType.BigInt));
            command.Parameters[0].Value = databaseId;

            command.Parameters.Add(new SqlParameter("earliestTimestamp", SqlDbType.DateTime));
            command.Parameters[1].Direction = ParameterDirection.InputOutput;
            command.Parameters[1].Value = initialPeriod.StartTime;
            command.Parameters.Add(new SqlParameter("latestTimestamp", SqlDbType.DateTime));
            command.Parameters[2].Direction = ParameterDirection.InputOutput;
            command.Parameters[2].Value = initialPeriod.StopTime;

            command.ExecuteNonQuery();

            //Process values
            var earliestTimestamp = (DateTime)command.Parameters[1].Value;
            var latestTimestamp = (DateTime)command.Parameters[2].Value;
            return new Period(earliestTimestamp, latestTimestamp);
        }

        /// <summary>
        /// Checks up to three kinds of data in order: channel data, analysis data, then logbook
        /// data. For each kind it first asks for the time range the source configuration covers. It
        /// then asks whether the target configuration has that kind of data within that range, and
        /// returns true at the first yes. It returns false only when all three answers are no;
        /// later stages never run after an earlier true.
        /// </summary>
        internal static bool IsOverlappingTimeSpan(long sourceConfigurationId, long targetConfigurationId, SqlCommand command)
        {
            // from database we need the TimeSpan of the configuration
            var endTime = new DateTime(3000, 1, 1);
            var startTime = new DateTime(1753, 1, 1);
            // Period receives the year-3000 value as its first argument and the year-1753 value as
            // its second. Its StartTime and StopTime seed the in-out earliest and latest
            // timestamps of every range procedure below; 1753 is the lowest year SQL Server's
            // datetime type accepts.
            var possiblePeriod = new Period(endTime, startTime);

            // Stage one: the range of channel data held by the source configuration is written
            // back into the in-out parameters and becomes existingPeriod.
            command.CommandText = "getChannelDataRange";
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Clear();
            command.Parameters.Add(new SqlParameter("configurationId", SqlDbType.BigInt));
            command.Parameters[0].Value = sourceConfigurationId;
            command.Parameters.Add(new SqlParameter("earliestTimestamp", SqlDbType.DateTime));
            command.Parameters[1].Direction = ParameterDirection.InputOutput;
            command.Parameters[1].Value = possiblePeriod.StartTime;
            command.Parameters.Add(new SqlParameter("latestTimestamp", SqlDbType.DateTime));
            command.Parameters[2].Direction = ParameterDirection.InputOutput;
            command.Parameters[2].Value = possiblePeriod.StopTime;

            command.ExecuteNonQuery();

            //Process values
            var earliestTimestamp = (DateTime)command.Parameters[1].Value;
            var latestTimestamp = (DateTime)command.Parameters[2].Value;
            var existingPeriod = new Period(earliestTimestamp, latestTimestamp);

            // first check if destination device has channel data in the given time span
            command.CommandText = "isChannelDataAvailable";
            // CommandType stays StoredProcedure from the range query, so only the text and
            // parameters change. The target id, not the source id, is sent here.
            command.Parameters.Clear();
            command.Parameters.Add(new SqlParameter("@configurationId", SqlDbType.BigInt));
            command.Parameters[0].Value = targetConfigurationId;
            command.Parameters.Add(new SqlParameter("@earliestTimestamp", SqlDbType.DateTime));
            command.Parameters[1].Value = existingPeriod.StartTime;
            command.Parameters.Add(new SqlParameter("@latestTimestamp", SqlDbType.DateTime));
            command.Parameters[2].Value = existingPeriod.StopTime;
            // The answer comes back in an Output bigint; Convert.ToBoolean maps 0 to false and any
            // other number to true.
            command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.BigInt));

            command.Parameters[3].Direction = ParameterDirection.Output;

            command.ExecuteNonQuery();
            //Process result
            var isAvailable = Convert.ToBoolean(command.Parameters[3].Value, CultureInfo.InvariantCulture);

            // Any channel data in the range ends the check immediately with true.
            if (isAvailable)
            {
                return true;
            }
            else
            {
                // get again from database the TimeSpan of the configuration but for analysis data
                command.CommandText = "getAnalysisDataRange";
                // Stage two repeats the same pair of calls for analysis data. It reseeds from
                // possiblePeriod so the channel-data range does not carry over.
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Clear();
                command.Parameters.Add(new SqlParameter("configurationId", SqlDbType.BigInt));
                command.Parameters[0].Value = sourceConfigurationId;
                command.Parameters.Add(new SqlParameter("earliestTimestamp", SqlDbType.DateTime));
                command.Parameters[1].Direction = ParameterDirection.InputOutput;
                command.Parameters[1].Value = possiblePeriod.StartTime;
                command.Parameters.Add(new SqlParameter("latestTimestamp", SqlDbType.DateTime));
                command.Parameters[2].Direction = ParameterDirection.InputOutput;
                command.Parameters[2].Value = possiblePeriod.StopTime;

                command.ExecuteNonQuery();

                //Process values
                earliestTimestamp = (DateTime)command.Parameters[1].Value;
                latestTimestamp = (DateTime)command.Parameters[2].Value;
                existingPeriod = new Period(earliestTimestamp, latestTimestamp);

                // check if destination device has analysis data in the given time span
                command.CommandText = "isAnalysisDataAvailable";
                command.Parameters.Clear();
                command.Parameters.Add(new SqlParameter("@configurationId", SqlDbType.BigInt));
                command.Parameters[0].Value = targetConfigurationId;
                command.Parameters.Add(new SqlParameter("@earliestTimestamp", SqlDbType.DateTime));
                command.Parameters[1].Value = existingPeriod.StartTime;
                command.Parameters.Add(new SqlParameter("@latestTimestamp", SqlDbType.DateTime));
                command.Parameters[2].Value = existingPeriod.StopTime;
                command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.BigInt));
                command.Parameters[3].Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();

                //Process result
                isAvailable = Convert.ToBoolean(command.Parameters[3].Value, CultureInfo.InvariantCulture);

                if (isAvailable)
                {
                    return true;
                }
                else
                {
                    // again from database the TimeSpan of the configuration but for logbook
                    command.CommandText = "getLogbookDataRange";
                    // Stage three does the same for logbook data. Its availability answer is
                    // returned as is, so false here means none of the three kinds overlaps.
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Clear();
                    command.Parameters.Add(new SqlParameter("configurationId", SqlDbType.BigInt));
                    command.Parameters[0].Value = sourceConfigurationId;
                    command.Parameters.Add(new SqlParameter("earliestTimestamp", SqlDbType.DateTime));
                    command.Parameters[1].Direction = ParameterDirection.InputOutput;
                    command.Parameters[1].Value = possiblePeriod.StartTime;
                    command.Parameters.Add(new SqlParameter("latestTimestamp", SqlDbType.DateTime));
                    command.Parameters[2].Direction = ParameterDirection.InputOutput;
                    command.Parameters[2].Value = possiblePeriod.StopTime;

                    command.ExecuteNonQuery();

                    //Process values for logbook
                    earliestTimestamp = (DateTime)command.Parameters[1].Value;
                    latestTimestamp = (DateTime)command.Parameters[2].Value;
                    existingPeriod = new Period(earliestTimestamp, latestTimestamp);

                    // check if destination device has logbook data in the given time span
                    command.CommandText = "isLogbookDataAvailable";
                    command.Parameters.Clear();
                    command.Parameters.Add(new SqlParameter("@configurationId", SqlDbType.BigInt));
                    command.Parameters[0].Value = targetConfigurationId;
                    command.Parameters.Add(new SqlParameter("@earliestTimestamp", SqlDbType.DateTime));
                    command.Parameters[1].Value = existingPeriod.StartTime;
                    command.Parameters.Add(new SqlParameter("@latestTimestamp", SqlDbType.DateTime));
                    command.Parameters[2].Value = existingPeriod.StopTime;
                    command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.BigInt));
                    command.Parameters[3].Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();

                    //Process result
                    return Convert.ToBoolean(command.Parameters[3].Value, CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Inserts one plant node under parentId and returns an in-memory PlantNode with the new
        /// id, name, type and referenced device or configuration id. Parent and Children of the
        /// returned node are not set here.
        /// </summary>
        internal static IPlantNode CreatePlantNodeAddTo(long parentId, string name, PlantNodeType type, long deviceOrConfigurationId, SqlCommand command)
        {

            // CommandType is not set, so the command must already be in Text mode for this
            // resource SQL to run as a statement.
            command.CommandText = MSResources.Sql_InsertPlantNode;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@parentId", parentId);
            command.Parameters.AddWithValue("@name", name);
            command.Parameters.AddWithValue("@plantNodeType", (int)type);
            command.Parameters.AddWithValue("@deviceOrConfigurationId", deviceOrConfigurationId);

            // ExecuteScalar's single value is unboxed as decimal, then narrowed to int; for
            // example, a returned 42m becomes 42. A scalar of any other boxed type throws
            // InvalidCastException.
            var databaseId = (int)(decimal)command.ExecuteScalar();

            return new PlantNode
            {
                DatabaseId = databaseId,
                Name = name,
                PlantNodeType = type,
                DeviceOrConfigurationId = deviceOrConfigurationId
            };
        }

        /// <summary>
        /// Loads every configuration linked to deviceId, with all children, through
        /// GetConfigurations. Like the other resource-SQL helpers, it leaves CommandType as the
        /// caller set it.
        /// </summary>
        internal static DatabaseResultList<IConfiguration> GetConfigurationsForDevice(long deviceId, SqlCommand command)
        {
            //Load the configurations
            command.Parameters.Clear();
            command.CommandText = MSResources.Sql_SelectConfigurationsForDevice;
            command.Parameters.AddWithValue("@deviceRef", deviceId);

            return GetConfigurations(command);
        }

        /// <summary>
        /// Loads the configuration with the given id, with all children, through GetConfigurations;
        /// callers in this class read Results[0] from the returned list.
        /// </summary>
        internal static DatabaseResultList<IConfiguration> GetConfiguration(long databaseId, SqlCommand command)
        {
            //Load the configurations
            command.Parameters.Clear();
            command.CommandText = MSResources.Sql_SelectConfigurationById;
            command.Parameters.AddWithValue("@id", databaseId);

            return GetConfigurations(command);
        }

        /// <summary>
        /// Builds the device's plant node and its direct children from two queries, linking each
        /// child to the parent in both directions. Grandchildren are not loaded.
        /// </summary>
        internal static IPlantNode GetDeviceNodeWithChildren(long deviceId, SqlCommand command)
        {
            //Load the plant node record for this configuration
            command.CommandText = MSResources.Sql_SelectPlantNodeForDeviceOrConfiguration;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@deviceOrConfigurationId", deviceId);
            command.Parameters.AddWithValue("@plantNodeType", (int)PlantNodeType.Device);

            using (var ds = new DataSet())
            {
                ds.Locale = CultureInfo.InvariantCulture;

                using (var tableAdapter = new SqlDataAdapter(command))
                {
                    tableAdapter.Fill(ds);
                }

                if (ds.Tables.Count > 0)
                {
                    //We should always get back a plant node
                    var parentNode = new PlantNode();
                    // Only the first row is used, and at least one is expected; an empty table
                    // makes Rows[0] throw.
                    var row = ds.Tables[0].Rows[0];
                    // The node id is read as int here, while the referenced device or
                    // configuration id is a long column.
                    parentNode.DatabaseId = (int)row["id"];
                    parentNode.Name = (string)row["name"];
                    parentNode.PlantNodeType = PlantNodeType.Device;
                    parentNode.DeviceOrConfigurationId = deviceId;

                    //Load the children of this plant node
                    command.CommandText = MSResources.Sql_SelectChildPlantNode;
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@parentId", parentNode.DatabaseId);

                    // Clear empties the rows but keeps the table, so the next Fill puts the child
                    // rows into Tables[0] without the device row left over.
                    ds.Clear();

                    using (var tableAdapter = new SqlDataAdapter(command))
                    {
                        tableAdapter.Fill(ds);
                    }

                    foreach (DataRow childRow in ds.Tables[0].Rows)
                    {
                        // plantNodeType is stored as a tinyint and turned back into the enum by
                        // its numeric value; children can be of any node type.
                        var childNode = new PlantNode
                                            {
                                                DatabaseId = (int)childRow["id"],
                                                Name = (string)childRow["name"],
                                                PlantNodeType = (PlantNodeType)Enum.ToObject(typeof(PlantNodeType), (byte)childRow["plantNodeType"])
                                            };
                        childNode.DeviceOrConfigurationId = (long)childRow["deviceOrConfigurationRef"];

                        parentNode.Children.Add(childNode);
                        // Setting Parent as well as adding to Children keeps both directions of
                        // the tree consistent for callers walking either way.
                        childNode.Parent = parentNode;
                    }
                    return parentNode;
                }
            }
            //We should never get here
            return null;
        }

        /// <summary>
        /// Creates a instance of the configuration if it is not already there
        /// </summary>
        /// <param name="device">The devcie to add the configuration to</param>
        /// <param name="configInfo">The info about the configuration to create</param>
        /// <param name="command">The SqlCommand to use for database access</param>
        /// <returns>The created configuration</returns>
        internal static IConfiguration CreateIfNewConfiguration(IDevice device, ConfigurationInfo configInfo, SqlCommand command)
        {
            #region Create and write configuration to DB (if it does not already exist in DB)
            // The in-memory configuration is built from configInfo first. This lets it be compared
            // against stored candidates and checksummed before anything is written.
            var configuration = new Configuration();
            configuration.Tag = configInfo.Tag;
            configuration.Number = configInfo.ConfigNumber;
            configuration.DataIntegrity = configInfo.DataIntegrity;
            configuration.AddChannels(configInfo.Channels);
            configuration.AddBatchSettings(configInfo.BatchSettings);
            configuration.AddLimits(configInfo.Limits);
            configuration.AddReportTypes(configInfo.ReportTypes);
            configuration.TimeZone = configInfo.TimeZone;
            configuration.Flags = configInfo.Flags;

            // The crc is taken over the fully populated configuration before its DatabaseId is
            // set, and is stored with the insert below. When a stored match is returned earlier,
            // this value is unused.
            var crc = Checksum.CalculateChecksum(configuration);

            #region Check if the config and all its channels already exists in DB.
            //Check if this config already exists in DB.
            command.CommandText = MSResources.Sql_SelectExistingConfiguration;
            command.Parameters.Clear();
            // Candidates are found by device, tag, data integrity and number only; any other
            // difference is caught by the Equals check in the loop.
            command.Parameters.AddWithValue("@deviceRef", device.DatabaseId);
            command.Parameters.AddWithValue("@tag", configuration.Tag);
            command.Parameters.AddWithValue("@dataIntegrity", configuration.DataIntegrity);
            command.Parameters.AddWithValue("@configNumber", configuration.Number);

            //Load the configurations
            using (var ds = new DataSet())
            {
                ds.Locale = CultureInfo.InvariantCulture;

                using (var tableAdapter = new SqlDataAdapter(command))
                {
                    tableAdapter.Fill(ds);
                }

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // There (currently) should only be one result here since duplicate tags/datamodels/configNr are not allowed.
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        //Found existing config -> create instance of it
                        configuration.DatabaseId = (long)row["id"];

                        // GetConfiguration reuses the command, replacing this lookup's text and
                        // parameters. The loop keeps working because the candidate rows are
                        // already buffered in the DataSet.
                        var list = GetConfiguration(configuration.DatabaseId, command);
                        // When they are equal, the stored instance is returned, not the freshly
                        // built one. DatabaseId is set on the built configuration before this
                        // comparison. When no candidate is equal, execution falls through to the
                        // insert below, so a second row can share the four lookup values.
                        if (configuration.Equals(list.Results[0]))
                        {
                            return list.Results[0];
                        }
                    }
                }
            }
            #endregion

            //No existing config found in DB, insert it.

            //The configuration does not exist in the database, write the configuration to the database and name it based on filename
            command.CommandText = MSResources.Sql_InsertConfiguration;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@deviceRef", device.DatabaseId);
            command.Parameters.AddWithValue("@tag", configuration.Tag);
            command.Parameters.AddWithValue("@dataIntegrity", configuration.DataIntegrity);
            command.Parameters.AddWithValue("@configNumber", configuration.Number);
            command.Parameters.AddWithValue("@timezone", (int)configuration.TimeZone);
            command.Parameters.AddWithValue("@flags", (int)configuration.Flags);
            command.Parameters.AddWithValue("@crc", crc);


            // The insert returns the new id as a decimal scalar, narrowed to long; this overwrites
            // any candidate id set during the lookup.
            configuration.DatabaseId = (long)(decimal)command.ExecuteScalar();

            //Creates a plantnode for the device if it has been done so (If we connect to a device and then load a new fdc configuration to it)
            var deviceNode = GetDeviceNodeWithChildren(device.DatabaseId, command);
            // A plant node for the device must already exist, and the configuration's node is
            // created beneath it with the name from configInfo. A null from
            // GetDeviceNodeWithChildren throws here.
            CreatePlantNodeAddTo(deviceNode.DatabaseId, configInfo.PlantNodeName, PlantNodeType.Configuration, configuration.DatabaseId, command);

            //Add configuration to device
            device.Configurations.Add(configuration);

            // Children are inserted only after the configuration id is known. Each insert writes
            // its new database id back onto the entity object it was given.
            foreach (var channel in configInfo.Channels)
            {
                //Add channel-info to the configuration and save it to the DB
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

            // Limits and report types are taken from the built configuration, while channels and
            // batch settings come straight from configInfo.
            foreach (var limit in configuration.Limits)
            {
                AddLimit(configuration.DatabaseId, limit, command);
            }

            foreach (var analysis in configuration.ReportTypes)
            {
                AddReportType(configuration.DatabaseId, analysis, command);
            }
            #endregion

            return configuration;
        }

        /// <summary>
        /// Creates a instance of the configuration if it is not already there
        /// </summary>
        /// <param name="device">The device to add the configuration to</param>
        /// <param name="configInfo">The info about the configuration to create</param>
        /// <param name="command">The SqlCommand to use for database access</param>
        /// <returns>The configuration</returns>
        internal static IConfiguration CreateConfigurationIgnoreChannels(IDevice device, ConfigurationInfo configInfo, SqlCommand command)
        {
            #region Create and write configuration to DB (if it does not already exist in DB)
            // Same flow as CreateIfNewConfiguration, except that a stored configuration equal in
            // everything but its channels is reused. Its channels are kept, and only channels
            // missing from it are added.
            var configuration = new Configuration();
            configuration.Tag = configInfo.Tag;
            configuration.Number = configInfo.ConfigNumber;
            configuration.DataIntegrity = configInfo.DataIntegrity;
            configuration.AddChannels(configInfo.Channels);
            configuration.AddBatchSettings(configInfo.BatchSettings);
            configuration.AddLimits(configInfo.Limits);
            configuration.AddReportTypes(configInfo.ReportTypes);
            configuration.TimeZone = configInfo.TimeZone;
            configuration.Flags = configInfo.Flags;

            var crc = Checksum.CalculateChecksum(configuration);

            #region Check if the config and all its channels already exists in DB.
            //Check if this config already exists in DB.
            command.CommandText = MSResources.Sql_SelectExistingConfiguration;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@deviceRef", device.DatabaseId);
            command.Parameters.AddWithValue("@tag", configuration.Tag);
            // Here the data integrity value is sent as a byte, both for the lookup and for the
            // insert below.
            command.Parameters.AddWithValue("@dataIntegrity", (byte)configuration.DataIntegrity);
            command.Parameters.AddWithValue("@configNumber", configuration.Number);

            //Load the configurations
            using (var ds = new DataSet())
            {
                ds.Locale = CultureInfo.InvariantCulture;

                using (var tableAdapter = new SqlDataAdapter(command))
                {
                    tableAdapter.Fill(ds);
                }

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // There (currently) should only be one result here since duplicate tags/datamodels/configNr are not allowed.
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        //Found existing config -> create instance of it
                        configuration.DatabaseId = (long)row["id"];

                        var list = GetConfiguration(configuration.DatabaseId, command);
                        // Each candidate is loaded in full; an exact match is returned unchanged,
                        // with no writes.
                        var config = list.Results[0];
                        if (configuration.Equals(config))
                        {
                            return config;
                        }
                        if (configuration.EqualsIgnoreChannels(config)) // Configuration equal without channels, add previous channels and new channels
                        {
                            // The built configuration's channels are replaced by the stored ones,
                            // so their database ids and numbers come from the database.
                            configuration.ClearChannelList();
                            configuration.AddChannels(config.Channels);

                            // Add new channels to DB and configuration
                            int maxChannelNumber = 0;
                            // maxChannelNumber grows while scanning, and each added channel is
                            // appended to configuration.Channels, so later scans see it. With
                            // stored channels 1, 2, 3 and two unmatched new channels, the first
                            // scan reaches 3 and numbers the first new channel 4. The second scan
                            // reaches 4 and numbers the second one 5. A new channel that matches
                            // when channel numbers are ignored is skipped.
                            foreach (IChannel newChannel in configInfo.Channels)
                            {
                                bool found = false;
                                foreach (IChannel oldChannel in configuration.Channels)
                                {
                                    if (maxChannelNumber < oldChannel.ChannelNumber)
                                        maxChannelNumber = oldChannel.ChannelNumber;
                                    if (newChannel.EqualsIgnoreChannelNumber(oldChannel))
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if(!found) // New channel
                                {
                                    // The new number is written onto the channel object from
                                    // configInfo itself, so the caller sees the renumbered
                                    // channel.
                                    newChannel.ChannelNumber = maxChannelNumber + 1;
                                    if (newChannel.IsAnalog)
                                    {
                                        // config.DatabaseId is the stored configuration's id, the
                                        // same value already set on configuration above.
                                        AddAnalogChannel(config.DatabaseId, (IAnalogChannel)newChannel, command);
                                    }
                                    else
                                    {
                                        AddDigitalChannel(config.DatabaseId, (IDigitalChannel)newChannel, command);
                                    }
                                    configuration.Channels.Add(newChannel);
                                }
                            }
                            // Replace the configuration already in device.Configurations
                            for (int i = 0; i < device.Configurations.Count; i++)
                            {
                                // The reused configuration replaces the entry with the same
                                // DatabaseId in device.Configurations; if no entry has that id,
                                // the list is left as is.
                                var conf = device.Configurations[i];
                                if (conf.DatabaseId == configuration.DatabaseId)
                                {
                                    device.Configurations[i] = configuration;
                                    break;
                                }
                            }

                            // This path inserts no plant node, batch settings, limits or report
                            // types; only the added channels are written.
                            return configuration;
                        }
                    }
                }
            }
            #endregion

            //No existing config found in DB, insert it.

            //The configuration does not exist in the database, write the configuration to the database and name it based on filename
            command.CommandText = MSResources.Sql_InsertConfiguration;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@deviceRef", device.DatabaseId);
            command.Parameters.AddWithValue("@tag", configuration.Tag);
            command.Parameters.AddWithValue("@dataIntegrity", (byte)configuration.DataIntegrity);
            command.Parameters.AddWithValue("@configNumber", configuration.Number);
            command.Parameters.AddWithValue("@timezone", (int)configuration.TimeZone);
            command.Parameters.AddWithValue("@flags", (int)configuration.Flags);
            command.Parameters.AddWithValue("@crc", crc);


            // Convert.ToInt64 accepts the scalar whatever its numeric type, unlike the direct
            // decimal unboxing used elsewhere in this class.
            configuration.DatabaseId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

            //Creates a plantnode for the device if it has been done so (If we connect to a device and then load a new fdc configuration to it)
            var deviceNode = GetDeviceNodeWithChildren(device.DatabaseId, command);
            CreatePlantNodeAddTo(deviceNode.DatabaseId, configInfo.PlantNodeName, PlantNodeType.Configuration, configuration.DatabaseId, command);

            //Add configuration to device
            device.Configurations.Add(configuration);

            foreach (var channel in configInfo.Channels)
            {
                //Add channel-info to the configuration and save it to the DB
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

            foreach (var analysis in configuration.ReportTypes)
            {
                AddReportType(configuration.DatabaseId, analysis, command);
            }
            #endregion

            return configuration;
        }

        /// <summary>
        /// Creates its own command on the connection to read the root plant node id; the command is
        /// disposed on return.
        /// </summary>
        internal static int GetPlantNodeRootId(SqlConnection connection, SqlTransaction transaction)
        {
            using (var command = connection.CreateCommand())
            {
                // The command is enlisted in the caller's transaction. SqlClient refuses to run a
                // command without it while the connection has a pending local transaction.
                command.Transaction = transaction;
                command.CommandText = MSResources.Sql_SelectPlantNodeRootId;

                using (var ds = new DataSet())
                {
                    ds.Locale = CultureInfo.InvariantCulture;

                    using (var tableAdapter = new SqlDataAdapter(command))
                    {
                        tableAdapter.Fill(ds);
                    }

                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        var row = ds.Tables[0].Rows[0];
                        // The id column is read as int from the first row only.
                        return (int)row["id"];
                    }
                    // No row means no root node, which is reported as a DatabaseException carrying
                    // the resource text.
                    throw new DatabaseException(MSResources.Txt_PlantNodeRootIdNotFound);
                }
            }
        }

        /// <summary>
        /// Deletes a plant node and its whole subtree by id, recursing into all children before
        /// deleting the node itself. Each row is therefore removed only after the rows beneath it.
        /// The in-memory tree is not changed.
        /// </summary>
        internal static void RemoveRootFirst(IPlantNode node, SqlCommand command)
        {
            if (node.Children != null)
            {
                foreach (var childNode in node.Children)
                {
                    RemoveRootFirst(childNode, command);
                }
            }
            command.CommandText = MSResources.Sql_RemovePlantNodeById;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@id", node.DatabaseId);
            command.ExecuteNonQuery();
        }
        /// <summary>
        /// Deletes a template node subtree the same way, children first. A node of the
        /// visualization template type also has its VisualizationTemplate row removed right after
        /// its own node row.
        /// </summary>
        internal static void RemoveTemplateRootFirst(ITemplateNode node, SqlCommand command)
        {
            if (node.Children != null)
            {
                foreach (var childNode in node.Children)
                {
                    RemoveTemplateRootFirst(childNode, command);
                }
            }
            // This SQL is inline rather than taken from MSResources and relies on the command
            // being in Text mode.
            command.CommandText = "DELETE FROM \"TemplateNodes\" WHERE \"id\"=@id";
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@id", node.DatabaseId);
            command.ExecuteNonQuery();
            if (node.NodeType == TemplateNodeType.VisualizationTemplate)
            {
                command.CommandText = "DELETE FROM \"VisualizationTemplate\" WHERE \"VisualizationTemplate\".\"id\" = @templateId";
                command.Parameters.Clear();
                // The template row is found through the node's VisualizationTemplateRef, not
                // through the node id.
                command.Parameters.AddWithValue("@templateId", node.VisualizationTemplateRef);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Retrieves a list of Configurations which are instantiated, and then adds all related channels and
        /// other entities to the instantiated objects.
        /// </summary>
        /// <param name="command">The SQL command to use for the SQL query.</param>
        /// <returns>The list of configurations returned by query</returns>
        private static DatabaseResultList<IConfiguration> GetConfigurations(SqlCommand command)
        {

            //Load the configurations
            using (var ds = new DataSet())
            {
                ds.Locale = CultureInfo.InvariantCulture;

                using (var tableAdapter = new SqlDataAdapter(command))
                {
                    tableAdapter.Fill(ds);
                }

                // Configurations are only built when Fill produced a result table; otherwise the
                // method falls through to return null.
                if (ds.Tables.Count > 0)
                {
                    var configs = new List<IConfiguration>();
                    // One flag covers the whole result. Any mismatch in a configuration row, or in
                    // the channels, batch settings or limits of any configuration, turns it false.
                    // Report types carry no checksum and do not affect it.
                    var isIntegrityValid = true;

                    //Construct and add configurations
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        var config = new Configuration();
                        config.DatabaseId = (long)row["id"];
                        config.Tag = (string)row["tag"];
                        config.Number = (long)row["configNumber"];
                        // timezone and flags go through Convert.ToInt32, so those columns may be
                        // any integral type; dataIntegrity must be a tinyint for the direct byte
                        // cast.
                        config.TimeZone = (ConfigurationTimeZone)Enum.ToObject(typeof(ConfigurationTimeZone), Convert.ToInt32(row["timezone"], CultureInfo.InvariantCulture));
                        config.Flags = (ConfigurationFlags)Enum.ToObject(typeof(ConfigurationFlags), Convert.ToInt32(row["flags"], CultureInfo.InvariantCulture));
                        config.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (byte)row["dataIntegrity"]);
                        var actualCrc = (int)row["crc"];
                        // The checksum is taken while the configuration has only its scalar
                        // fields, before channels and the other children are added.
                        var calculatedCrc = Checksum.CalculateChecksum(config);
                        if (actualCrc != calculatedCrc)
                        {
                            isIntegrityValid = false;
                        }
                        configs.Add(config);
                    }

                    //Now add channels to the configurations one at a time
                    foreach (Configuration config in configs)
                    {
                        // Children are loaded in a second pass because each child query reuses the
                        // command that produced the configuration rows.
                        var channels = GetChannels(config.DatabaseId, command);
                        config.AddChannels(channels.Results);
                        if (!channels.IsChecksumValid)
                        {
                            isIntegrityValid = false;
                        }

                        var batchSettings = GetBatchSettings(config.DatabaseId, command);
                        config.AddBatchSettings(batchSettings.Results);
                        if (!batchSettings.IsChecksumValid)
                        {
                            isIntegrityValid = false;
                        }

                        var limits = GetLimits(config.DatabaseId, command);
                        config.AddLimits(limits.Results);
                        if (!limits.IsChecksumValid)
                        {
                            isIntegrityValid = false;
                        }

                        // Report types come back as a plain list with no checksum flag.
                        var reportTypes = GetReportTypes(config.DatabaseId, command);
                        config.AddReportTypes(reportTypes);
                    }

                    return new DatabaseResultList<IConfiguration>(configs, isIntegrityValid);
                }
            }

            // Reached only when the query produced no result table.
            return null;
        }

        /// <summary>
        /// Loads a configuration's analog channels and then its digital channels into one list,
        /// analog first, checking each row's crc. The returned flag is false if any row fails.
        /// </summary>
        private static DatabaseResultList<IChannel> GetChannels(long configurationId, SqlCommand command)
        {
            var isIntegrityOk = true;
            IList<IChannel> channels = new List<IChannel>();
            #region Add Analog channels
            command.CommandText = MSResources.Sql_SelectAnalogChannels;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@configurationRef", configurationId);
            //Load the analog channels
            using (var ds = new DataSet())
            {
                ds.Locale = CultureInfo.InvariantCulture;

                using (var tableAdapter = new SqlDataAdapter(command))
                {
                    tableAdapter.Fill(ds);
                }

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        var channel = new AnalogChannel();
                        channel.DatabaseId = (long)row["id"];
                        // Columns are cast directly, so each needs its exact SQL type: int for
                        // channelNumber, tinyint for precision and integration, and non-null
                        // strings for the text fields.
                        channel.ChannelNumber = (int)row["channelNumber"];
                        channel.Tag = (string)row["tag"];
                        channel.MeasurementUnit = (string)row["unit"];
                        channel.ProcessValue = (string)row["processValue"];
                        channel.Precision = (byte)row["precision"];
                        channel.IsIntegration = DatabaseHelper.ByteToBool((byte)row["integration"]);
                        channel.IntegrationDimension = (string)row["integrationDim"];
                        // scale passes through Convert.ToSingle, so either a float or a real
                        // column works; the writer stores the value after
                        // SqlServerConverter.ConvertFloat.
                        channel.Scale = Convert.ToSingle(row["scale"], CultureInfo.InvariantCulture);
                        channel.StandardUnit = (UnitId)Enum.ToObject(typeof(UnitId), Convert.ToInt32(row["standardUnit"], CultureInfo.InvariantCulture));
                        channel.GuiUnit = (UnitId)Enum.ToObject(typeof(UnitId), Convert.ToInt32(row["guiUnit"], CultureInfo.InvariantCulture));
                        channel.StandardFormat = (FormatId)Enum.ToObject(typeof(FormatId), Convert.ToByte(row["standardFormat"], CultureInfo.InvariantCulture));
                        channel.GuiFormat = (FormatId)Enum.ToObject(typeof(FormatId), Convert.ToByte(row["guiFormat"], CultureInfo.InvariantCulture));
                        channel.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture));
                        channel.AnalogValueType =
                            (AnalogChannelValueType)Enum.ToObject(typeof(AnalogChannelValueType), (byte)row["typeFlag"]);
                        channel.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (byte)row["dataIntegrity"]);
                        var actualCrc = (int)row["crc"];
                        // The checksum is recomputed after every field, including DatabaseId, has
                        // been set from the row.
                        var calculatedCrc = Checksum.CalculateChecksum(channel);
                        if (actualCrc != calculatedCrc)
                        {
                            isIntegrityOk = false;
                        }
                        channels.Add(channel);
                    }
                }
            }
            #endregion
            #region Add Digital channels
            // The digital query reuses the command with the same configuration reference. Digital
            // rows supply state texts and a unit, and no scale or format fields.
            command.CommandText = MSResources.Sql_SelectDigitalChannels;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@configurationRef", configurationId);
            //Load the digital channels
            using (var ds = new DataSet())
            {
                ds.Locale = CultureInfo.InvariantCulture;

                using (var tableAdapter = new SqlDataAdapter(command))
                {
                    tableAdapter.Fill(ds);
                }

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        var channel = new DigitalChannel();
                        channel.DatabaseId = (long)row["id"];
                        channel.ChannelNumber = (int)row["channelNumber"];
                        channel.Tag = (string)row["tag"];
                        channel.LowStateText = (string)row["lowStateText"];
                        channel.HighStateText = (string)row["highStateText"];
                        channel.MeasurementUnit = (string)row["unit"];
                        channel.DigitalValueType = (DigitalChannelValueType)Enum.ToObject(typeof(DigitalChannelValueType), (byte)row["typeFlag"]);
                        channel.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (byte)row["dataIntegrity"]);
                        var actualCrc = (int)row["crc"];
                        var calculatedCrc = Checksum.CalculateChecksum(channel);
                        if (actualCrc != calculatedCrc)
                        {
                            isIntegrityOk = false;
                        }
                        channels.Add(channel);
                    }
                }
            }
            #endregion

            return new DatabaseResultList<IChannel>(channels, isIntegrityOk);
        }

        /// <summary>
        /// Loads a configuration's batch settings and checks each crc, then attaches each setting's
        /// channel groups; group rows carry no checksum.
        /// </summary>
        private static DatabaseResultList<IBatchSetting> GetBatchSettings(long configurationId, SqlCommand command)
        {
            IList<IBatchSetting> batchSettings = new List<IBatchSetting>();
            var isIntegrityOk = true;

            #region Add batchSettings
            command.CommandText = MSResources.Sql_SelectBatchSettings;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@configurationRef", configurationId);

            //Load the batchSettings
            using (var ds = new DataSet())
            {
                ds.Locale = CultureInfo.InvariantCulture;

                using (var tableAdapter = new SqlDataAdapter(command))
                {
                    tableAdapter.Fill(ds);
                }

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        var batchSetting = new BatchSetting();
                        batchSetting.DatabaseId = (long)row["id"];
                        batchSetting.Number = Convert.ToUInt16(row["number"], CultureInfo.InvariantCulture);
                        batchSetting.Description = (string)row["description"];
                        batchSetting.Flags = (int)row["flags"];
                        batchSetting.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (byte)row["dataIntegrity"]);
                        var actualCrc = (int)row["crc"];
                        var calculatedCrc = Checksum.CalculateChecksum(batchSetting);
                        if (actualCrc != calculatedCrc)
                        {
                            isIntegrityOk = false;
                        }
                        batchSettings.Add(batchSetting);
                    }
                    //Load channel groups
                    foreach (BatchSetting batchSetting in batchSettings)
                    {
                        // Groups are loaded only after all settings are read, since GetGroup
                        // rewrites the command behind the buffered rows.
                        batchSetting.AddRange(GetGroup(batchSetting.DatabaseId, command));
                    }
                }
            }
            #endregion

            return new DatabaseResultList<IBatchSetting>(batchSettings, isIntegrityOk);
        }

        /// <summary>
        /// Loads the channel groups of one batch setting, then, in a second pass, the channel
        /// numbers of each group.
        /// </summary>
        private static IList<IChannelGroup> GetGroup(long batchSettingsId, SqlCommand command)
        {
            IList<IChannelGroup> group = new List<IChannelGroup>();

            command.CommandText = MSResources.Sql_SelectChannelGroups;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@batchSettingsRef", batchSettingsId);
            //Load the batchSettings
            using (var ds = new DataSet())
            {
                ds.Locale = CultureInfo.InvariantCulture;

                using (var tableAdapter = new SqlDataAdapter(command))
                {
                    tableAdapter.Fill(ds);
                }

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        IChannelGroup tmp = new ChannelGroup();
                        tmp.Name = (string)row["name"];
                        tmp.DatabaseId = (long)row["id"];
                        // groupNumber is converted to a 16-bit unsigned value; a stored number
                        // outside 0 to 65,535 throws OverflowException.
                        tmp.Number = Convert.ToUInt16(row["groupNumber"], CultureInfo.InvariantCulture);
                        group.Add(tmp);
                    }
                    //Load channel groups
                    foreach (ChannelGroup tmp in group)
                    {
                        tmp.ChannelInGroup = GetChannelsInGroup(tmp.DatabaseId, command);
                    }
                }
            }

            return group;
        }

        /// <summary>
        /// Returns the channel numbers assigned to one group, each tagged as analog or digital by
        /// its stored channelType; the list is empty if the group has none.
        /// </summary>
        private static IList<IChannelNumber> GetChannelsInGroup(long groupId, SqlCommand command)
        {
            var channels = new List<IChannelNumber>();
            command.CommandText = MSResources.Sql_SelectChannelInGroup;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@groupRef", groupId);

            //Load the channelInGroup
            using (var ds = new DataSet())
            {
                ds.Locale = CultureInfo.InvariantCulture;

                using (var tableAdapter = new SqlDataAdapter(command))
                {
                    tableAdapter.Fill(ds);
                }

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        int channelNumber = (int)row["channelNumber"];
                        var actualChannelType = (byte)row["channelType"];
                        // AddChannelInGroup writes channelType 0 for analog and 1 for digital;
                        // DatabaseHelper.IsAnalogChannel turns the stored byte back into the flag.
                        bool isAnalogChannel = DatabaseHelper.IsAnalogChannel(actualChannelType);
                        channels.Add(new ChannelNumber(channelNumber, isAnalogChannel));
                    }
                }
            }
            return channels;
        }

        /// <summary>
        /// Loads a configuration's limits and checks each crc; an empty table still yields an empty
        /// list with a true flag.
        /// </summary>
        private static DatabaseResultList<ILimit> GetLimits(long configurationId, SqlCommand command)
        {
            IList<ILimit> Limits = new List<ILimit>();
            var isIntegrityOk = true;

            #region Add Limits
            command.CommandText = MSResources.Sql_SelectLimitSettings;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@configurationRef", configurationId);
            //Load the Limits
            using (var ds = new DataSet())
            {
                ds.Locale = CultureInfo.InvariantCulture;

                using (var tableAdapter = new SqlDataAdapter(command))
                {
                    tableAdapter.Fill(ds);
                }

                if (ds.Tables.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        var limit = new Limit();
                        limit.DatabaseId = (long)row["id"];
                        // limitNumber goes through Convert.ToUInt16 and limitMode through
                        // Convert.ToByte, so out-of-range stored values throw OverflowException.
                        limit.Number = Convert.ToUInt16(row["limitNumber"], CultureInfo.InvariantCulture);
                        limit.Mode = Convert.ToByte(row["limitMode"], CultureInfo.InvariantCulture);
                        limit.Description = (string)row["limitName"];
                        limit.DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), (byte)row["dataIntegrity"]);
                        var actualCrc = (int)row["crc"];
                        var calculatedCrc = Checksum.CalculateChecksum(limit);
                        if (actualCrc != calculatedCrc)
                        {
                            isIntegrityOk = false;
                        }
                        Limits.Add(limit);
                    }
                }
            }
            #endregion

            return new DatabaseResultList<ILimit>(Limits, isIntegrityOk);
        }

        /// <summary>
        /// Loads a configuration's report types as Analysis objects built from their mode and flag;
        /// unlike the other loaders, it checks no crc.
        /// </summary>
        private static IList<IAnalysis> GetReportTypes(long configurationId, SqlCommand command)
        {
            IList<IAnalysis> reportTypes = new List<IAnalysis>();

            command.CommandText = MSResources.Sql_SelectReportTypes;
            command.Parameters.Clear();
            command.Parameters.Add(new SqlParameter("@configurationRef", SqlDbType.BigInt));
            command.Parameters[0].Value = configurationId;
            using (var ds = new DataSet())
            {
                ds.Locale = CultureInfo.InvariantCulture;

                using (var tableAdapter = new SqlDataAdapter(command))
                {
                    tableAdapter.Fill(ds);
                }

                if (ds.Tables.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        var databaseId = (long)row["id"];
                        // analysisMode must be an int column. Enum.ToObject turns its number into
                        // AnalysisType without checking that it names a defined member.
                        var analysisType = (AnalysisType)Enum.ToObject(typeof(AnalysisType), (int)row["analysisMode"]);
                        var analysisFlag = (int)row["analysisFlag"];
                        var analysis = new Analysis(analysisType, analysisFlag);
                        analysis.DatabaseId = databaseId;
                        reportTypes.Add(analysis);
                    }
                }
            }
            return reportTypes;
        }

        /// <summary>
        /// Inserts one analog channel under the configuration and writes the new id onto the
        /// channel.
        /// </summary>
        private static void AddAnalogChannel(long configurationId, IAnalogChannel channel, SqlCommand command)
        {
            #region insertion into database

            // The scale is passed through SqlServerConverter.ConvertFloat and written back onto
            // the caller's channel before the crc is taken. The checksum therefore covers the same
            // value that is stored and later read in GetChannels.
            channel.Scale = SqlServerConverter.ConvertFloat(channel.Scale);

            command.CommandText = MSResources.Sql_InsertAnalogChannel;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@configurationRef", configurationId);
            command.Parameters.AddWithValue("@channelNumber", channel.ChannelNumber);
            command.Parameters.AddWithValue("@typeFlag", (byte)channel.AnalogValueType);
            command.Parameters.AddWithValue("@dataIntegrity", (byte)channel.DataIntegrity);
            command.Parameters.AddWithValue("@tag", channel.Tag);
            command.Parameters.AddWithValue("@unit", channel.MeasurementUnit);
            command.Parameters.AddWithValue("@integration", DatabaseHelper.BoolToByte(channel.IsIntegration));
            command.Parameters.AddWithValue("@integrationDim", channel.IntegrationDimension);
            command.Parameters.AddWithValue("@processValue", channel.ProcessValue);
            command.Parameters.AddWithValue("@scale", channel.Scale);
            command.Parameters.AddWithValue("@standardUnit", (int)channel.StandardUnit);
            command.Parameters.AddWithValue("@guiUnit", (int)channel.GuiUnit);
            command.Parameters.AddWithValue("@standardFormat", (byte)channel.StandardFormat);
            command.Parameters.AddWithValue("@guiFormat", (byte)channel.GuiFormat);
            command.Parameters.AddWithValue("@precision", channel.Precision);
            // The crc is computed after every field is final but before DatabaseId is assigned
            // below.
            var crc = Checksum.CalculateChecksum(channel);
            command.Parameters.AddWithValue("@crc", crc);

            channel.DatabaseId = (long)(decimal)command.ExecuteScalar();

            #endregion
        }

        /// <summary>
        /// Inserts one digital channel under the configuration and stores the returned id on the
        /// channel object.
        /// </summary>
        private static void AddDigitalChannel(long configurationId, IDigitalChannel channel, SqlCommand command)
        {
            #region insertion into database

            command.CommandText = MSResources.Sql_InsertDigitalChannel;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@configurationRef", configurationId);
            command.Parameters.AddWithValue("@channelNumber", channel.ChannelNumber);
            command.Parameters.AddWithValue("@typeFlag", (byte)channel.DigitalValueType);
            command.Parameters.AddWithValue("@dataIntegrity", channel.DataIntegrity);
            command.Parameters.AddWithValue("@tag", channel.Tag);
            command.Parameters.AddWithValue("@lowStateText", channel.LowStateText);
            command.Parameters.AddWithValue("@highStateText", channel.HighStateText);
            command.Parameters.AddWithValue("@unit", channel.MeasurementUnit);
            var crc = Checksum.CalculateChecksum(channel);
            command.Parameters.AddWithValue("@crc", crc);

            // The new id comes back as a decimal scalar and is narrowed to long.
            channel.DatabaseId = (long)(decimal)command.ExecuteScalar();

            #endregion
        }

        /// <summary>
        /// Inserts one batch setting, then, depth first, each of its channel groups and their
        /// channel entries, each using the parent's newly returned id.
        /// </summary>
        private static void AddBatchSettings(long configurationId, IBatchSetting batchSetting, SqlCommand command)
        {
            #region insertion into database

            command.CommandText = MSResources.Sql_InsertBatchSetting;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@configurationRef", configurationId);
            // Number is widened to int for the parameter; GetBatchSettings converts it back with
            // Convert.ToUInt16.
            command.Parameters.AddWithValue("@number", (int)batchSetting.Number);
            command.Parameters.AddWithValue("@description", batchSetting.Description);
            command.Parameters.AddWithValue("@flags", batchSetting.Flags);
            command.Parameters.AddWithValue("@dataIntegrity", (byte)batchSetting.DataIntegrity);
            var crc = Checksum.CalculateChecksum(batchSetting);
            command.Parameters.AddWithValue("@crc", crc);

            batchSetting.DatabaseId = (long)(decimal)command.ExecuteScalar();

            foreach (var group in batchSetting.Groups)
            {
                AddChannelGroup(batchSetting.DatabaseId, group, command);

            }

            #endregion
        }

        /// <summary>
        /// Inserts one channel group under a batch setting and stores its new id. It then inserts
        /// one row per channel number in the group.
        /// </summary>
        private static void AddChannelGroup(long batchSettingId, IChannelGroup group, SqlCommand command)
        {
            #region insertion into database

            command.CommandText = MSResources.Sql_InsertChannelGroup;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@batchSettingsRef", batchSettingId);
            command.Parameters.AddWithValue("@name", group.Name);
            command.Parameters.AddWithValue("@groupNumber", (int)group.Number);
            group.DatabaseId = (long)(decimal)command.ExecuteScalar();
            foreach (var channelInGroup in group.ChannelInGroup)
            {
                AddChannelInGroup(group.DatabaseId, channelInGroup, command);
            }

            #endregion
        }

        /// <summary>
        /// Inserts one channel-number row for a group; nothing is returned and no crc is stored.
        /// </summary>
        private static void AddChannelInGroup(long groupId, IChannelNumber channelInGroup, SqlCommand command)
        {
            #region insertion into database

            command.CommandText = MSResources.Sql_InsertChannelInGroup;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@groupRef", groupId);
            command.Parameters.AddWithValue("@channelNumber", channelInGroup.Number);
            // Analog channels are stored as 0 and digital ones as 1.
            command.Parameters.AddWithValue("@channelType", channelInGroup.IsAnalog ? (byte)0 : (byte)1);


            command.ExecuteNonQuery();

            #endregion
        }

        /// <summary>
        /// Inserts one limit with its crc and stores the returned id on the limit. The crc is
        /// computed before the insert, while DatabaseId is still unset.
        /// </summary>
        private static void AddLimit(long configurationId, ILimit limit, SqlCommand command)
        {
            var crc = Checksum.CalculateChecksum(limit);

            #region insertion into database

            command.CommandText = MSResources.Sql_InsertLimitSetting;
            command.Parameters.Clear();
            command.Parameters.AddWithValue("@configurationRef", configurationId);
            // The limit number is sent as int; GetLimits narrows it back to UInt16.
            command.Parameters.AddWithValue("@limitNumber", Convert.ToInt32(limit.Number, CultureInfo.InvariantCulture));
            command.Parameters.AddWithValue("@crc", crc);
            command.Parameters.AddWithValue("@limitName", limit.Description);
            command.Parameters.AddWithValue("@limitMode", limit.Mode);
            command.Parameters.AddWithValue("@dataIntegrity", (byte)limit.DataIntegrity);

            limit.DatabaseId = (long)(decimal)command.ExecuteScalar();

            #endregion

        }

        /// <summary>
        /// Inserts one report type with typed parameters and stores the returned id on the
        /// analysis; no crc is kept for report types.
        /// </summary>
        private static void AddReportType(long configurationId, IAnalysis analysis, SqlCommand command)
        {
            #region insertion into database

            command.CommandText = MSResources.Sql_InsertReportType;
            command.Parameters.Clear();
            command.Parameters.Add(new SqlParameter("@configurationRef", SqlDbType.BigInt));
            command.Parameters[0].Value = configurationId;
            command.Parameters.Add(new SqlParameter("@analysisMode", SqlDbType.Int));
            command.Parameters[1].Value = (int)analysis.AnalysisType;
            command.Parameters.Add(new SqlParameter("@analysisFlag", SqlDbType.Int));
            command.Parameters[2].Value = analysis.AnalysisFlag;

            // As with the other inserts, the new id arrives as a decimal scalar and is narrowed to
            // long.
            analysis.DatabaseId = (long)(decimal)command.ExecuteScalar();
            #endregion

        }

    }
}
