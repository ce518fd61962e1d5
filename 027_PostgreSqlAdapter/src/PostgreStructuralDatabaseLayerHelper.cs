/*
 * Reads and writes the structural data of a measurement database in PostgreSQL: devices,
 * configurations with their channels, batch settings, channel groups, limits and report types,
 * plant and template nodes, and stored value blobs when a time range is cut out. Every method
 * except GetPlantNodeRootId works on one NpgsqlCommand supplied by the caller, overwriting its
 * text and usually clearing its parameters for each query, so after any call the command holds
 * whatever the last inner query left. Most inserts store a checksum from
 * Checksum.CalculateChecksum beside the row; the readers of configurations, channels, batch
 * settings, limits and blobs recompute it and record any mismatch as a validity flag instead of
 * throwing. CreateConfiguration and CreateConfigurationIgnoreChannels first look for a matching
 * stored configuration through GetConfiguration, and only insert a new configuration, its plant
 * node and its child rows when none matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Npgsql;
using NpgsqlTypes;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
   /// <summary>
   /// Keeps no fields; everything it touches arrives through parameters, and its lasting effects
   /// are database rows, settings left on the passed command, and the DatabaseId, Configurations or
   /// Channels it fills in on the entity objects.
   /// </summary>
   internal static class PostgreStructuralDatabaseLayerHelper
   {
      #region internal methods

      /// <summary>
      /// Writes a device's current properties back through the updateDevice stored procedure, keyed
      /// by device.DatabaseId, together with a freshly computed checksum. Each parameter is
      /// addressed by index right after its Add call, so the index must equal the order of the Add
      /// calls; inserting a new parameter in the middle means renumbering every later index.
      /// </summary>
      internal static void UpdateDevice(NpgsqlCommand command, IDevice device)
      {
         // Computed first, from the device object as passed in, and bound last as crcParam.
         int crc = Checksum.CalculateChecksum(device);

         command.CommandText = "updateDevice";
         // In stored-procedure mode Npgsql calls the function named by CommandText with the
         // parameters bound below.
         command.CommandType = CommandType.StoredProcedure;

         // Needed because the caller's command may still carry parameters from an earlier call;
         // leftovers would shift every index used below.
         command.Parameters.Clear();

         command.Parameters.Add("idParam", NpgsqlDbType.Bigint);
         command.Parameters[0].Value = device.DatabaseId;

         command.Parameters.Add("nameParam", NpgsqlDbType.Varchar);
         command.Parameters[1].Value = device.Name;

         command.Parameters.Add("versionNumberParam", NpgsqlDbType.Varchar);
         command.Parameters[2].Value = device.VersionNumber;

         command.Parameters.Add("onlineSettingParam", NpgsqlDbType.Varchar);
         // Only the Settings string of the communication setting is sent; a null
         // CommunicationSetting throws NullReferenceException here, before anything reaches the
         // database.
         command.Parameters[3].Value = device.CommunicationSetting.Settings;

         command.Parameters.Add("orderCodeParam", NpgsqlDbType.Varchar);
         command.Parameters[4].Value = device.OrderCode;

         command.Parameters.Add("orderIdentParam", NpgsqlDbType.Varchar);
         command.Parameters[5].Value = device.OrderIdent;

         command.Parameters.Add("programInfoParam", NpgsqlDbType.Varchar);
         command.Parameters[6].Value = device.ProgramInformation;

         command.Parameters.Add("enpVersionParam", NpgsqlDbType.Varchar);
         command.Parameters[7].Value = device.EnpVersion;

         command.Parameters.Add("manufacturerIdParam", NpgsqlDbType.Integer);
         command.Parameters[8].Value = device.ManufacturerIdent;

         command.Parameters.Add("statusParam", NpgsqlDbType.Integer);
         // The enum is bound as its integer value, so any reader must use the same numbering.
         command.Parameters[9].Value = (int)device.Status;

         command.Parameters.Add("crcParam", NpgsqlDbType.Integer);
         command.Parameters[10].Value = crc;

         // Nothing the procedure returns is read, and the device object itself is left unchanged.
         command.ExecuteNonQuery();
      }

      /// <summary>
      /// Runs deleteConfiguration for the given configuration id on the caller's command.
      /// </summary>
      internal static void DeleteConfiguration(long configurationId, NpgsqlCommand command)
      {
         command.CommandText = "deleteConfiguration";
         command.CommandType = CommandType.StoredProcedure;

         command.Parameters.Clear();

         command.Parameters.Add("configurationId", NpgsqlDbType.Bigint);
         command.Parameters[0].Value = configurationId;

         // to avoid timeout exceptions for big configurations, no timeout
         command.CommandTimeout = 0;

         // CommandTimeout stays 0 on this command object after the call, so later queries sent
         // through the same command also run without a limit unless the caller sets it again.
         command.ExecuteNonQuery();
      }

      /// <summary>
      /// Removes measurement values inside timeRange from every channel of the configuration. For
      /// each channel it reads the stored blobs returned by the select procedure for that range,
      /// cuts the range out in memory with BlobDeleter.DeleteTimeRange, and writes every reduced
      /// blob back through an update procedure. Analog and digital channels each have their own
      /// select and update procedures; the per-channel isAnalog flag picks both and is also handed
      /// to BlobDeleter.
      /// </summary>
      internal static void DeleteMeasurements(IConfiguration configuration, IPeriod timeRange,
         NpgsqlCommand command)
      {
         // query data
         bool isAnalog;
         // Each channel runs its own select, in-memory cut and updates before the next channel
         // starts; nothing is batched across channels.
         foreach (IChannel channel in configuration.Channels)
         {
            // get query
            if (channel.IsAnalog)
            {
               isAnalog = true;

               // Clearing before the text is swapped leaves the select with exactly its three
               // positional values; the previous channel's update parameters would otherwise
               // remain.
               command.Parameters.Clear();
               command.CommandText = "selectAnalogValue";
               command.CommandType = CommandType.StoredProcedure;

               // analogChannelRef
               command.Parameters.Add("analogChannelRef", NpgsqlDbType.Bigint);
               command.Parameters[0].Value = channel.DatabaseId;

               // startTime
               command.Parameters.Add("startTime", NpgsqlDbType.Timestamp);
               // Only the wall-clock start and stop of timeRange are sent; its offsets are not
               // part of the select.
               command.Parameters[1].Value = timeRange.StartTime;

               // stopTime
               command.Parameters.Add("stopTime", NpgsqlDbType.Timestamp);
               command.Parameters[2].Value = timeRange.StopTime;
            }
            else
            {
               isAnalog = false;

               command.Parameters.Clear();
               command.CommandText = "selectDigitalValue";
               command.CommandType = CommandType.StoredProcedure;

               // digitalChannelRef
               command.Parameters.Add("digitalChannelRef", NpgsqlDbType.Bigint);
               command.Parameters[0].Value = channel.DatabaseId;

               // startTime
               command.Parameters.Add("startTime", NpgsqlDbType.Timestamp);
               command.Parameters[1].Value = timeRange.StartTime;

               // stopTime
               command.Parameters.Add("stopTime", NpgsqlDbType.Timestamp);
               command.Parameters[2].Value = timeRange.StopTime;
            }

            // The invariant locale keeps the DataSet's string comparisons independent of the
            // machine's culture; the same setting is used for every DataSet in this class.
            using (DataSet resultDataSet = new DataSet {Locale = CultureInfo.InvariantCulture})
            {
               // The adapter runs the command exactly as configured above and is disposed before
               // the rows are read; the filled DataSet does not depend on it afterwards.
               using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
               {
                  // result should contain: value, checksum, valueCount, startTime, startTimeOffset, stopTime, stopTimeOffset
                  adapter.Fill(resultDataSet);
               }

               // get calculation objects
               if (resultDataSet.Tables.Count > 0)
               {
                  // The full list for the channel is built before DeleteTimeRange is called, so
                  // the deleter sees every blob the select returned at once.
                  List<BlobWithChecksum> dataBlobs = new List<BlobWithChecksum>();
                  // Each row becomes one Blob; the rows need columns startTime, startTimeOffset,
                  // stopTime, stopTimeOffset, valueCount, value and crc, the checksum being read
                  // from crc.
                  foreach (DataRow row in resultDataSet.Tables[0].Rows)
                  {
                     // create blob from result
                     DateTime blobStartTime = (DateTime)row["startTime"];
                     // Offsets are stored as tick counts in a bigint column and rebuilt with the
                     // TimeSpan(long) constructor, for example 36,000,000,000 ticks gives one
                     // hour; the updates below write .Ticks back, so the round trip is exact.
                     TimeSpan blobStartTimeOffset = new TimeSpan((long)row["startTimeOffset"]);
                     DateTime blobStopTime = (DateTime)row["stopTime"];
                     TimeSpan blobStopTimeOffset = new TimeSpan((long)row["stopTimeOffset"]);
                     Period blobPeriod = new Period(blobStartTime, blobStartTimeOffset, blobStopTime, blobStopTimeOffset);

                     // These are unboxing casts, so the columns must come back as exactly int and
                     // byte[]; a bigint or a null value throws InvalidCastException.
                     int valueCount = (int)row["valueCount"];
                     byte[] values = (byte[])row["value"];

                     Blob blob = new Blob(blobPeriod, values, valueCount);

                     // check checksum
                     bool isValid = true;
                     // A mismatch does not stop processing: the blob is kept and only marked
                     // invalid, so the flag can travel through BlobDeleter to the update.
                     int checksum = (int)row["crc"];
                     int calculatedChecksum = Checksum.CalculateChecksum(blob);
                     if (checksum != calculatedChecksum)
                     {
                        isValid = false;
                     }

                     // Blobs are passed on together with their validity so the update below can
                     // keep an invalid mark.
                     dataBlobs.Add(new BlobWithChecksum(blob, isValid));
                  }

                  // find all blobs in period and delete measurements
                  IList<ReducedBlob> reducedBlobs = BlobDeleter.DeleteTimeRange(dataBlobs, timeRange, isAnalog);

                  // update
                  if (isAnalog)
                  {
                     // Only the text changes; CommandType is still StoredProcedure from the select
                     // above, and the parameters are rebuilt for every blob.
                     command.CommandText = "updateAnalogValue2";

                     foreach (ReducedBlob reducedBlob in reducedBlobs)
                     {
                        IBlob blob = reducedBlob.Blob.Blob;
                        int newCrc = Checksum.CalculateChecksum(blob);
                        // A blob whose stored checksum was already wrong gets the correct value
                        // plus one, so when it is read again the recomputed checksum still differs
                        // and the blob stays flagged invalid. Example: recomputed 1000 is stored
                        // as 1001; at int.MaxValue the addition wraps to int.MinValue in the
                        // default unchecked context, which still mismatches.
                        if (!reducedBlob.Blob.IsChecksumValid)
                        {
                           newCrc += 1;
                        }

                        command.Parameters.Clear();
                        // startTime
                        command.Parameters.Add("startTime", NpgsqlDbType.Timestamp);
                        command.Parameters[0].Value = blob.Period.StartTime;

                        // starTimeOffset
                        command.Parameters.Add("starTimeOffset", NpgsqlDbType.Bigint);
                        command.Parameters[1].Value = blob.Period.StartTimeOffset.Ticks;

                        // stopTime
                        command.Parameters.Add("stopTime", NpgsqlDbType.Timestamp);
                        command.Parameters[2].Value = blob.Period.StopTime;

                        // stopTimeOffset
                        command.Parameters.Add("stopTimeOffset", NpgsqlDbType.Bigint);
                        command.Parameters[3].Value = blob.Period.StopTimeOffset.Ticks;

                        // valueCount
                        command.Parameters.Add("valueCount", NpgsqlDbType.Integer);
                        command.Parameters[4].Value = blob.ValueCount;

                        // blob
                        command.Parameters.Add("blob", NpgsqlDbType.Bytea);
                        // Size equals the array length, for example 4096 for a 4096-byte blob, so
                        // the whole array is sent.
                        command.Parameters[5].Size = blob.Values.Length;
                        command.Parameters[5].Value = blob.Values;

                        // checksum
                        command.Parameters.Add("checksum", NpgsqlDbType.Integer);
                        command.Parameters[6].Value = newCrc;

                        // analogChannelRef
                        command.Parameters.Add("analogChannelRef", NpgsqlDbType.Bigint);
                        command.Parameters[7].Value = channel.DatabaseId;

                        // originalStartTime
                        command.Parameters.Add("originalStartTime", NpgsqlDbType.Timestamp);
                        // The start time from before the cut is sent next to the new startTime, so
                        // the procedure receives both the old and the new start of the blob.
                        command.Parameters[8].Value = reducedBlob.NonReducedTimeRange.StartTime;

                        command.ExecuteNonQuery();
                     }
                  }
                  else
                  {
                     // Same parameter layout as the analog update, except that the eighth
                     // parameter is digitalChannelRef.
                     command.CommandText = "updateDigitalValue2";

                     foreach (ReducedBlob reducedBlob in reducedBlobs)
                     {
                        IBlob blob = reducedBlob.Blob.Blob;
                        int newCrc = Checksum.CalculateChecksum(blob);
                        // Same invalid-checksum marking as in the analog branch.
                        if (!reducedBlob.Blob.IsChecksumValid)
                        {
                           newCrc += 1;
                        }

                        command.Parameters.Clear();
                        // startTime
                        command.Parameters.Add("startTime", NpgsqlDbType.Timestamp);
                        command.Parameters[0].Value = blob.Period.StartTime;

                        // starTimeOffset
                        command.Parameters.Add("starTimeOffset", NpgsqlDbType.Bigint);
                        command.Parameters[1].Value = blob.Period.StartTimeOffset.Ticks;

                        // stopTime
                        command.Parameters.Add("stopTime", NpgsqlDbType.Timestamp);
                        command.Parameters[2].Value = blob.Period.StopTime;

                        // stopTimeOffset
                        command.Parameters.Add("stopTimeOffset", NpgsqlDbType.Bigint);
                        command.Parameters[3].Value = blob.Period.StopTimeOffset.Ticks;

                        // valueCount
                        command.Parameters.Add("valueCount", NpgsqlDbType.Integer);
                        command.Parameters[4].Value = blob.ValueCount;

                        // blob
                        command.Parameters.Add("blob", NpgsqlDbType.Bytea);
                        command.Parameters[5].Size = blob.Values.Length;
                        command.Parameters[5].Value = blob.Values;

                        // checksum
                        command.Parameters.Add("checksum", NpgsqlDbType.Integer);
                        command.Parameters[6].Value = newCrc;

                        // digitalChannelRef
                        command.Parameters.Add("digitalChannelRef", NpgsqlDbType.Bigint);
                        command.Parameters[7].Value = channel.DatabaseId;

                        // originalStartTime
                        command.Parameters.Add("originalStartTime", NpgsqlDbType.Timestamp);
                        command.Parameters[8].Value = reducedBlob.NonReducedTimeRange.StartTime;

                        command.ExecuteNonQuery();
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Asks getConfigurationRange for a configuration's time range by seeding two InputOutput
      /// timestamp parameters with initialPeriod and returning a new Period built from the values
      /// the procedure leaves in them. Only StartTime and StopTime of initialPeriod are sent; its
      /// offsets are ignored.
      /// </summary>
      internal static IPeriod GetConfigurationRange(IBusinessEntity configuration, IPeriod initialPeriod, NpgsqlCommand command)
      {
         command.CommandText = "getConfigurationRange";
         command.CommandType = CommandType.StoredProcedure;

         command.Parameters.Clear();

         command.Parameters.Add("configurationId", NpgsqlDbType.Bigint);
         command.Parameters[0].Value = configuration.DatabaseId;

         command.Parameters.Add("earliestTimestamp", NpgsqlDbType.Timestamp);
         // With InputOutput the seed is sent and Parameters[1].Value is replaced by what the
         // procedure returns; the reads after ExecuteNonQuery depend on that.
         command.Parameters[1].Direction = ParameterDirection.InputOutput;
         command.Parameters[1].Value = initialPeriod.StartTime;

         command.Parameters.Add("latestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[2].Direction = ParameterDirection.InputOutput;
         command.Parameters[2].Value = initialPeriod.StopTime;

         command.ExecuteNonQuery();

         // Unboxing casts: a null returned by the procedure arrives as DBNull.Value and makes
         // these casts throw InvalidCastException.
         DateTime startTime = (DateTime)command.Parameters[1].Value;
         DateTime stopTime = (DateTime)command.Parameters[2].Value;

         // Built with the two-argument constructor, so the returned period carries no offsets,
         // unlike the blob periods in DeleteMeasurements.
         IPeriod range = new Period(startTime, stopTime);
         return range;
      }

      /// <summary>
      /// Same exchange as GetConfigurationRange, but against getConfigurationRange2 and taking the
      /// configuration id directly instead of an entity.
      /// </summary>
      internal static IPeriod GetPartialConfigurationRange(long databaseId, IPeriod initialPeriod, NpgsqlCommand command)
      {
         command.CommandText = "getConfigurationRange2";
         command.CommandType = CommandType.StoredProcedure;

         command.Parameters.Clear();

         command.Parameters.Add("configurationId", NpgsqlDbType.Bigint);
         command.Parameters[0].Value = databaseId;

         command.Parameters.Add("earliestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[1].Direction = ParameterDirection.InputOutput;
         command.Parameters[1].Value = initialPeriod.StartTime;

         command.Parameters.Add("latestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[2].Direction = ParameterDirection.InputOutput;
         command.Parameters[2].Value = initialPeriod.StopTime;

         command.ExecuteNonQuery();

         DateTime startTime = (DateTime)command.Parameters[1].Value;
         DateTime stopTime = (DateTime)command.Parameters[2].Value;

         IPeriod range = new Period(startTime, stopTime);
         return range;
      }

      /// <summary>
      /// Checks in three stages, channel data, then analysis data, then logbook data, whether the
      /// target configuration has data inside the span that the source configuration's data of the
      /// same kind covers. Each stage reads the source range through a get...DataRange procedure
      /// with InputOutput timestamps, then asks an is...DataAvailable procedure about the target
      /// for that range. The first stage answering true returns at once, so later stages run only
      /// after earlier ones answered false.
      /// </summary>
      internal static bool IsOverlappingTimeSpan(long sourceConfigurationId, long targetConfigurationId, NpgsqlCommand command)
      {
         // The seed runs backwards: start in year 3000 lies after stop in year 1000. sourceCover
         // is never changed, so each of the three range procedures receives this same pair in its
         // InputOutput parameters.
         DateTime startTime = new DateTime(3000, 1, 1);
         DateTime stopTime = new DateTime(1000, 1, 1);
         IPeriod sourceCover = new Period(startTime, stopTime);

         command.CommandText = "getChannelDataRange";
         command.CommandType = CommandType.StoredProcedure;

         command.Parameters.Clear();

         command.Parameters.Add("configurationId", NpgsqlDbType.Bigint);
         command.Parameters[0].Value = sourceConfigurationId;

         command.Parameters.Add("earliestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[1].Direction = ParameterDirection.InputOutput;
         command.Parameters[1].Value = sourceCover.StartTime;

         command.Parameters.Add("latestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[2].Direction = ParameterDirection.InputOutput;
         command.Parameters[2].Value = sourceCover.StopTime;

         command.ExecuteNonQuery();

         // The values written back by getChannelDataRange become the window for the target check
         // below.
         DateTime tmpStartTime1 = (DateTime)command.Parameters[1].Value;
         DateTime tmpStopTime1 = (DateTime)command.Parameters[2].Value;

         IPeriod dataCover = new Period(tmpStartTime1, tmpStopTime1);

         command.CommandText = "isChannelDataAvailable";

         command.Parameters.Clear();

         command.Parameters.Add("configurationId", NpgsqlDbType.Bigint);
         command.Parameters[0].Value = targetConfigurationId;

         command.Parameters.Add("earliestTimestamp", NpgsqlDbType.Timestamp);
         // No Direction is set here, so these are plain inputs; the answer comes only from the
         // scalar result.
         command.Parameters[1].Value = dataCover.StartTime;

         command.Parameters.Add("latestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[2].Value = dataCover.StopTime;

         object returnValue = command.ExecuteScalar();
         // Convert.ToBoolean accepts a bool or a number, where non-zero means true; a null
         // reference gives false, while DBNull.Value throws InvalidCastException.
         bool result = Convert.ToBoolean(returnValue, CultureInfo.InvariantCulture);
         if (result)
         {
            return true;
         }

         // CommandType is still StoredProcedure from the first stage; only the text and parameters
         // change.
         command.CommandText = "getAnalysisDataRange";

         command.Parameters.Clear();

         command.Parameters.Add("configurationId", NpgsqlDbType.Bigint);
         command.Parameters[0].Value = sourceConfigurationId;

         command.Parameters.Add("earliestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[1].Direction = ParameterDirection.InputOutput;
         command.Parameters[1].Value = sourceCover.StartTime;

         command.Parameters.Add("latestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[2].Direction = ParameterDirection.InputOutput;
         command.Parameters[2].Value = sourceCover.StopTime;

         command.ExecuteNonQuery();

         DateTime tmpStartTime2 = (DateTime)command.Parameters[1].Value;
         DateTime tmpStopTime2 = (DateTime)command.Parameters[2].Value;

         // dataCover is replaced, not merged, so only the analysis range is used for the analysis
         // check.
         dataCover = new Period(tmpStartTime2, tmpStopTime2);

         command.CommandText = "isAnalysisDataAvailable";
         command.CommandType = CommandType.StoredProcedure;

         command.Parameters.Clear();

         command.Parameters.Add("configurationId", NpgsqlDbType.Bigint);
         command.Parameters[0].Value = targetConfigurationId;

         command.Parameters.Add("earliestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[1].Value = dataCover.StartTime;

         command.Parameters.Add("latestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[2].Value = dataCover.StopTime;

         returnValue = command.ExecuteScalar();
         result = Convert.ToBoolean(returnValue, CultureInfo.InvariantCulture);
         if (result)
         {
            return true;
         }

         command.CommandText = "getLogbookDataRange";

         command.Parameters.Clear();

         command.Parameters.Add("configurationId", NpgsqlDbType.Bigint);
         command.Parameters[0].Value = sourceConfigurationId;

         command.Parameters.Add("earliestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[1].Direction = ParameterDirection.InputOutput;
         command.Parameters[1].Value = sourceCover.StartTime;

         command.Parameters.Add("latestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[2].Direction = ParameterDirection.InputOutput;
         command.Parameters[2].Value = sourceCover.StopTime;

         command.ExecuteNonQuery();

         DateTime tmpStartTime3 = (DateTime)command.Parameters[1].Value;
         DateTime tmpStopTime3 = (DateTime)command.Parameters[2].Value;

         dataCover = new Period(tmpStartTime3, tmpStopTime3);

         command.CommandText = "isLogbookDataAvailable";
         command.CommandType = CommandType.StoredProcedure;

         command.Parameters.Clear();

         command.Parameters.Add("configurationId", NpgsqlDbType.Bigint);
         command.Parameters[0].Value = targetConfigurationId;

         command.Parameters.Add("earliestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[1].Value = dataCover.StartTime;

         command.Parameters.Add("latestTimestamp", NpgsqlDbType.Timestamp);
         command.Parameters[2].Value = dataCover.StopTime;

         returnValue = command.ExecuteScalar();
         result = Convert.ToBoolean(returnValue, CultureInfo.InvariantCulture);
         // Its answer is returned as is; false here means none of the three kinds overlapped.
         return result;
      }

      /// <summary>
      /// Inserts a plant-node row under parentId and returns an in-memory PlantNode carrying the id
      /// that the insert returns as its scalar. The returned node is not added to any parent's
      /// Children, and its Parent is left unset by this method.
      /// </summary>
      internal static IPlantNode CreatePlantNodeAddTo(long parentId, string name, PlantNodeType type,
         long deviceOrConfigurationId, NpgsqlCommand command)
      {
         command.CommandText = PGResources.Sql_InsertPlantNode;

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@parentId", parentId);
         command.Parameters.AddWithValue("@name", name);
         // The type is stored as its integer enum value; GetDeviceNodeWithChildren reads it back
         // through Convert.ToByte, where a value above 255 would throw OverflowException.
         command.Parameters.AddWithValue("@plantNodeType", (int)type);
         command.Parameters.AddWithValue("@deviceOrConfigurationId", deviceOrConfigurationId);

         // Plant-node ids are handled as Int32 here, in GetDeviceNodeWithChildren and in
         // GetPlantNodeRootId, so the scalar must fit that range, while the referenced device or
         // configuration id is a long.
         int newId = Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);

         PlantNode node = new PlantNode
                             {
                                DatabaseId = newId,
                                Name = name,
                                PlantNodeType = type,
                                DeviceOrConfigurationId = deviceOrConfigurationId
                             };

         return node;
      }

      /// <summary>
      /// Loads every configuration of a device, with all child data, through GetConfigurations;
      /// null comes back when the query yields no table.
      /// </summary>
      internal static DatabaseResultList<IConfiguration> GetConfigurationsForDevice(long deviceId,
                                                                                    NpgsqlCommand command)
      {
         command.Parameters.Clear();
         command.CommandText = PGResources.Sql_SelectConfigurationsForDevice;

         command.Parameters.AddWithValue("@deviceRef", deviceId);

         return GetConfigurations(command);
      }

      /// <summary>
      /// Loads one configuration by id the same way; the list is empty when no row matches and null
      /// when no table comes back.
      /// </summary>
      internal static DatabaseResultList<IConfiguration> GetConfiguration(long databaseId, NpgsqlCommand command)
      {
         command.Parameters.Clear();
         command.CommandText = PGResources.Sql_SelectConfigurationById;

         command.Parameters.AddWithValue("@id", databaseId);

         return GetConfigurations(command);
      }

      /// <summary>a function which gets the device node with his children</summary>
      /// <param name="deviceId">deviceRef is used to identify the associatedNode
      /// from the plantNode (on which node it should add the new device)</param> 
      /// <param name="command">NpgsqlCommand is needed to execute the firstSQL -and childSQL NpgsqlCommand</param>
      /// <returns>Returns the plantnode on which the new device should be added with the child nodes from the node</returns>
      internal static IPlantNode GetDeviceNodeWithChildren(long deviceId, NpgsqlCommand command)
      {
         // Looks up the Device-type plant node that references deviceId, then loads its direct
         // children with a second query on the same command and DataSet; grandchildren are not
         // fetched.
         command.CommandText = PGResources.Sql_SelectPlantNodeForDeviceOrConfiguration;
         command.Parameters.Clear();
         command.Parameters.AddWithValue("@deviceOrConfigurationId", deviceId);
         command.Parameters.AddWithValue("@plantNodeType", (Int32)PlantNodeType.Device);

         using (var dataset = new DataSet {Locale = CultureInfo.InvariantCulture})
         {
            using (var adapter = new NpgsqlDataAdapter(command))
            {
               adapter.Fill(dataset);
            }
            if (dataset.Tables.Count > 0)
            {
               // create node
               IPlantNode deviceNode = new PlantNode();
               // Only the first row is used; the device is expected to have a plant node, and a
               // table without rows makes Rows[0] throw IndexOutOfRangeException.
               DataRow row = dataset.Tables[0].Rows[0];
               // Unboxed as int, matching the Int32 handling of plant-node ids elsewhere in this
               // class.
               deviceNode.DatabaseId = (int)row["id"];
               deviceNode.Name = (string)row["name"];
               deviceNode.PlantNodeType = PlantNodeType.Device;
               deviceNode.DeviceOrConfigurationId = deviceId;

               command.CommandText = PGResources.Sql_SelectChildPlantNode;
               command.Parameters.Clear();
               command.Parameters.AddWithValue("@parentId", deviceNode.DatabaseId);

               //get childNodes for deviceNode
               dataset.Clear();
               // DataSet.Clear removed the device-node rows, so this fill puts only child rows
               // into Tables[0]; the adapter adds any columns the child query has that the first
               // query lacked.
               using (var adapter = new NpgsqlDataAdapter(command))
               {
                  adapter.Fill(dataset);
               }

               foreach (DataRow row2 in dataset.Tables[0].Rows)
               {
                  // create node
                  IPlantNode childNode = new PlantNode
                                            {
                                               DatabaseId = (int)row2["id"],
                                               Name = (string)row2["name"],
                                               PlantNodeType =
                                                  (PlantNodeType)Enum.ToObject(
                                                     typeof(PlantNodeType),
                                                     Convert.ToByte(row2["plantNodeType"],
                                                                    CultureInfo.InvariantCulture))
                                            };
                  // Unboxed as long, so the column must be bigint; a null there throws
                  // InvalidCastException.
                  childNode.DeviceOrConfigurationId = (long)row2["deviceOrConfigurationRef"];
                  deviceNode.Children.Add(childNode);
                  // Both directions are linked, so a child can walk up to its device node.
                  childNode.Parent = deviceNode;
               }
               return deviceNode;
            }
         }
         // Null only when the first query produced no table at all; CreateConfiguration and
         // CreateConfigurationIgnoreChannels dereference the result without a check.
         return null;
      }

      /// <summary>
      /// Returns the stored configuration equal to the one described by configInfo, or inserts a
      /// new one. Candidates are rows with the same device, tag, data integrity and configuration
      /// number; each is fully loaded through GetConfiguration and compared with Equals, and the
      /// first equal one is returned without writing anything or touching device.Configurations.
      /// Otherwise the configuration row, its plant node under the device's node and all child rows
      /// are inserted, and the new object is added to device.Configurations.
      /// </summary>
      internal static IConfiguration CreateConfiguration(
         IDevice device,
         ConfigurationInfo configInfo,
         NpgsqlCommand command)
      {
         Configuration configuration = new Configuration
                                          {
                                             Tag = configInfo.Tag,
                                             Number = configInfo.ConfigNumber,
                                             DataIntegrity = configInfo.DataIntegrity
                                          };
         configuration.AddChannels(configInfo.Channels);
         configuration.AddBatchSettings(configInfo.BatchSettings);
         configuration.AddLimits(configInfo.Limits);
         configuration.AddReportTypes(configInfo.ReportTypes);
         configuration.TimeZone = configInfo.TimeZone;
         configuration.Flags = configInfo.Flags;

         // Taken from the object built from configInfo before any database id is assigned, and
         // stored with the insert below.
         int crc = Checksum.CalculateChecksum(configuration);

         // check if configuration was already written in database
         // -> get old configuration, check if both are the same
         command.CommandText = PGResources.Sql_SelectExistingConfiguration;

         command.Parameters.Clear();

         command.Parameters.AddWithValue("@deviceRef", device.DatabaseId);
         command.Parameters.AddWithValue("@tag", configuration.Tag);
         command.Parameters.AddWithValue("@dataIntegrity", (byte)configuration.DataIntegrity);
         command.Parameters.AddWithValue("@configNumber", configuration.Number);

         using (DataSet dataSet = new DataSet {Locale = CultureInfo.InvariantCulture})
         {
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
               adapter.Fill(dataSet);
            }

            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
            {
               // for every possible configuration which matches the txt data fields, compare data fields like channels/limits
               foreach (DataRow row in dataSet.Tables[0].Rows)
               {
                  // Overwritten with each candidate's id during the search; if nothing matches,
                  // the insert below replaces it again with the new id.
                  configuration.DatabaseId = (long)row["id"];
                  // GetConfiguration reuses the command, so the candidate query is gone
                  // afterwards; the loop still works because every candidate row is already in
                  // dataSet.
                  DatabaseResultList<IConfiguration> result = GetConfiguration(configuration.DatabaseId, command);

                  // The stored copy, whose children carry their database ids, is what the caller
                  // gets back on a match.
                  if (configuration.Equals(result.Results[0]))
                  {
                     return result.Results[0];
                  }
               }
            }
         }

         // configuration was not in database, add
         command.CommandText = PGResources.Sql_InsertConfiguration;

         // Rebuilt from scratch because the candidate search and GetConfiguration left their own
         // parameters on the command.
         command.Parameters.Clear();

         command.Parameters.AddWithValue("@deviceRef", device.DatabaseId);
         command.Parameters.AddWithValue("@tag", configuration.Tag);
         command.Parameters.AddWithValue("@dataIntegrity", (byte)configuration.DataIntegrity);
         command.Parameters.AddWithValue("@configNumber", configuration.Number);
         command.Parameters.AddWithValue("@timezone", (int)configuration.TimeZone);
         command.Parameters.AddWithValue("@flags", (int)configuration.Flags);
         command.Parameters.AddWithValue("@crc", crc);

         // execute query
         configuration.DatabaseId =
            Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

         // The device must already have its Device plant node: GetDeviceNodeWithChildren returns
         // null otherwise, and firstNode.DatabaseId then throws NullReferenceException.
         IPlantNode firstNode = GetDeviceNodeWithChildren(device.DatabaseId, command);
         // save node in db
         CreatePlantNodeAddTo(firstNode.DatabaseId, configInfo.PlantNodeName, PlantNodeType.Configuration,
                              configuration.DatabaseId, command);

         // save configuration in device
         device.Configurations.Add(configuration);

         // save channels
         foreach (IChannel channel in configInfo.Channels)
         {
            // The concrete type is chosen by IsAnalog; the cast throws InvalidCastException if a
            // channel's flag disagrees with its actual type.
            if (channel.IsAnalog)
            {
               AddAnalogChannel(configuration.DatabaseId, (IAnalogChannel)channel, command);
            }
            else
            {
               AddDigitalChannel(configuration.DatabaseId, (IDigitalChannel)channel, command);
            }
         }

         // save batch settings
         foreach (IBatchSetting batchSetting in configInfo.BatchSettings)
         {
            // Each batch-setting insert also inserts its groups and their channel entries, parents
            // before children.
            AddBatchSettings(configuration.DatabaseId, batchSetting, command);
         }

         // save limits
         foreach (ILimit limit in configuration.Limits)
         {
            // Limits and report types are taken from the configuration object, while channels and
            // batch settings above come from configInfo directly.
            AddLimit(configuration.DatabaseId, limit, command);
         }

         // save analyses
         foreach (IAnalysis analysis in configuration.ReportTypes)
         {
            AddReportType(configuration.DatabaseId, analysis, command);
         }

         return configuration;
      }

      /// <summary>
      /// Like CreateConfiguration, but a stored candidate that fails Equals and passes
      /// EqualsIgnoreChannels is reused: its stored channels are kept, imported channels with no
      /// stored match are inserted under new numbers, and the merged object replaces the matching
      /// entry in device.Configurations. An exact match still returns the stored copy, and when no
      /// candidate passes either test a full insert follows, as in CreateConfiguration.
      /// </summary>
      internal static IConfiguration CreateConfigurationIgnoreChannels(
         IDevice device,
         ConfigurationInfo configInfo,
         NpgsqlCommand command)
      {
         Configuration configuration = new Configuration
                                          {
                                             Tag = configInfo.Tag,
                                             Number = configInfo.ConfigNumber,
                                             DataIntegrity = configInfo.DataIntegrity
                                          };
         configuration.AddChannels(configInfo.Channels);
         configuration.AddBatchSettings(configInfo.BatchSettings);
         configuration.AddLimits(configInfo.Limits);
         configuration.AddReportTypes(configInfo.ReportTypes);
         configuration.TimeZone = configInfo.TimeZone;
         configuration.Flags = configInfo.Flags;

         int crc = Checksum.CalculateChecksum(configuration);

         // check if configuration was already written in database
         // -> get old configuration, check if both are the same
         command.CommandText = PGResources.Sql_SelectExistingConfiguration;

         command.Parameters.Clear();

         command.Parameters.AddWithValue("@deviceRef", device.DatabaseId);
         command.Parameters.AddWithValue("@tag", configuration.Tag);
         command.Parameters.AddWithValue("@dataIntegrity", (byte)configuration.DataIntegrity);
         command.Parameters.AddWithValue("@configNumber", configuration.Number);

         using (DataSet dataSet = new DataSet {Locale = CultureInfo.InvariantCulture})
         {
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
               adapter.Fill(dataSet);
            }

            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
            {
               // for every possible configuration which matches the txt data fields, compare data fields like channels/limits
               foreach (DataRow row in dataSet.Tables[0].Rows)
               {
                  configuration.DatabaseId = (long)row["id"];
                  DatabaseResultList<IConfiguration> result = GetConfiguration(configuration.DatabaseId, command);

                  IConfiguration fetchedConfiguration = result.Results[0];
                  // compare configurations
                  if (configuration.Equals(fetchedConfiguration))
                  {
                     return fetchedConfiguration;
                  }

                  // Reached only after the exact comparison failed for this candidate.
                  if (configuration.EqualsIgnoreChannels(fetchedConfiguration))
                  {
                     // move config to fetchedConfiguration, update where neccessary -> imported data contains 1..n channels!
                     configuration.ClearChannelList();
                     // From here on configuration holds the stored channels, so the inner loop
                     // below scans what is already in the database plus any channels appended
                     // during this merge.
                     configuration.AddChannels(fetchedConfiguration.Channels);
                     // determine max channelNumber
                     int maxChannelNumber = 0;
                     foreach (IChannel imported in configInfo.Channels)
                     {
                        bool found = false;
                        foreach (IChannel newChannel in configuration.Channels)
                        {
                           if (maxChannelNumber < newChannel.ChannelNumber)
                           {
                              maxChannelNumber = newChannel.ChannelNumber;
                           }
                           // A match by EqualsIgnoreChannelNumber ends the scan, and that imported
                           // channel is not inserted.
                           if (imported.EqualsIgnoreChannelNumber(newChannel))
                           {
                              found = true;
                              break;
                           }
                        }
                        if (!found)
                        {
                           // The imported channel gets the next free number before the insert and
                           // is appended to configuration.Channels, so later unmatched imports
                           // count it when finding the maximum.
                           imported.ChannelNumber = maxChannelNumber + 1;
                           if (imported.IsAnalog)
                           {
                              AddAnalogChannel(fetchedConfiguration.DatabaseId, (IAnalogChannel)imported, command);
                           }
                           else
                           {
                              AddDigitalChannel(fetchedConfiguration.DatabaseId, (IDigitalChannel)imported, command);
                           }
                           configuration.Channels.Add(imported);
                        }
                     }
                     // save new data, channel ids must be added
                     for(int i =0; i<device.Configurations.Count; i++)
                     {
                        IConfiguration oldConfiguration = device.Configurations[i];
                        // The device entry with the same DatabaseId is replaced by the merged
                        // object; if the device holds no such entry, device.Configurations is left
                        // unchanged.
                        if(oldConfiguration.DatabaseId == configuration.DatabaseId)
                        {
                           device.Configurations[i] = configuration;
                           break;
                        }
                     }
                     // Carries the candidate's DatabaseId and the merged channel list; batch
                     // settings, limits and report types are still the objects built from
                     // configInfo, not the stored copies.
                     return configuration;
                  }
               }
            }
         }

         // configuration was not in database, add
         command.CommandText = PGResources.Sql_InsertConfiguration;

         // Same insert as in CreateConfiguration; the parameters are bound by name, so their
         // different order here does not matter.
         command.Parameters.Clear();

         command.Parameters.AddWithValue("@deviceRef", device.DatabaseId);
         command.Parameters.AddWithValue("@tag", configuration.Tag);
         command.Parameters.AddWithValue("@dataIntegrity", (byte)configuration.DataIntegrity);
         command.Parameters.AddWithValue("@timezone", (int)configuration.TimeZone);
         command.Parameters.AddWithValue("@flags", (int)configuration.Flags);
         command.Parameters.AddWithValue("@configNumber", configuration.Number);
         command.Parameters.AddWithValue("@crc", crc);

         // execute query
         configuration.DatabaseId =
            Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

         // Same requirement: the device must already have its Device plant node.
         IPlantNode deviceNode = GetDeviceNodeWithChildren(device.DatabaseId, command);
         // save node in db
         CreatePlantNodeAddTo(deviceNode.DatabaseId, configInfo.PlantNodeName,
                              PlantNodeType.Configuration, configuration.DatabaseId, command);

         // save configuration in device
         device.Configurations.Add(configuration);

         // save channels
         foreach (IChannel channel in configInfo.Channels)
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

         // save batch settings
         foreach (IBatchSetting batchSetting in configInfo.BatchSettings)
         {
            AddBatchSettings(configuration.DatabaseId, batchSetting, command);
         }

         // save limits
         foreach (ILimit limit in configuration.Limits)
         {
            AddLimit(configuration.DatabaseId, limit, command);
         }

         // save analyses
         foreach (IAnalysis analysis in configuration.ReportTypes)
         {
            AddReportType(configuration.DatabaseId, analysis, command);
         }

         return configuration;
      }

      /// <summary>
      /// Runs the root-id query on its own command created from the connection and enlisted in the
      /// caller's transaction, so no command held by the caller is overwritten. The first row's id
      /// is returned; no table or no row ends in a DatabaseException with the resource text.
      /// </summary>
      internal static int GetPlantNodeRootId(NpgsqlConnection connection, NpgsqlTransaction transaction)
      {
         using (var command = connection.CreateCommand())
         {
            command.Transaction = transaction;
            command.CommandText = PGResources.Sql_SelectPlantNodeRootId;

            using (var ds = new DataSet())
            {
               ds.Locale = CultureInfo.InvariantCulture;

               using (var adapter = new NpgsqlDataAdapter(command))
               {
                  adapter.Fill(ds);
               }

               if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
               {
                  DataRow row = ds.Tables[0].Rows[0];
                  return (int)row["id"];
               }
            }
         }

         throw new DatabaseException(PGResources.Txt_PlantNodeRootIdNotFound);
      }

      /// <summary>
      /// Deletes a plant node and its whole subtree, one delete per node. The recursion runs before
      /// the node's own delete, so descendants go first: for root R with child A and grandchild B
      /// the order is B, A, R. A null Children collection is treated as a leaf.
      /// </summary>
      internal static void RemoveRootFirst(IPlantNode node, NpgsqlCommand command)
      {
         //firstNode with his childs
         if (node.Children != null)
         {
            foreach (IPlantNode childNode in node.Children)
            {
               RemoveRootFirst(childNode, command);
            }
         }

         // Set after the recursive calls because each of them overwrote the text and parameters.
         command.CommandText = PGResources.Sql_RemovePlantNodeById;

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@id", node.DatabaseId);

         command.ExecuteNonQuery();
      }

      /// <summary>
      /// Same children-first deletion for template nodes, using inline SQL on the TemplateNodes
      /// table. After a node of type VisualizationTemplate is deleted, the VisualizationTemplate
      /// row named by its VisualizationTemplateRef is deleted too, so each such node takes its
      /// template with it.
      /// </summary>
      internal static void RemoveTemplateRootFirst(ITemplateNode node, NpgsqlCommand command)
      {
         //firstNode with his childs
         if (node.Children != null)
         {
            foreach (ITemplateNode childNode in node.Children)
            {
               RemoveTemplateRootFirst(childNode, command);
            }
         }

         command.CommandText = @"DELETE FROM ""TemplateNodes"" WHERE ""id""=@id";

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@id", node.DatabaseId);

         // The node row is removed before its template row.
         command.ExecuteNonQuery();

         // delete associated visualization template after deleting last reference to it
         if (node.NodeType == TemplateNodeType.VisualizationTemplate)
         {
            command.CommandText = @"DELETE FROM ""VisualizationTemplate"" WHERE ""VisualizationTemplate"".""id"" = @templateId";

            command.Parameters.Clear();
            command.Parameters.AddWithValue("@templateId", node.VisualizationTemplateRef);

            command.ExecuteNonQuery();
         }
      }

      #endregion

      #region private methods

      /// <summary>
      /// Runs whatever query the caller placed in the command and turns each row into a
      /// Configuration, comparing the row's stored crc with a recomputed one. Then it loads
      /// channels, batch settings, limits and report types for each configuration through the same
      /// command. A checksum mismatch in the configuration rows, channels, batch settings or limits
      /// sets the single validity flag of the returned list to false; report types carry no
      /// checksum and never affect it.
      /// </summary>
      private static DatabaseResultList<IConfiguration> GetConfigurations(NpgsqlCommand command)
      {
         using (var dataSet = new DataSet {Locale = CultureInfo.InvariantCulture})
         {
            using (var adapter = new NpgsqlDataAdapter(command))
            {
               adapter.Fill(dataSet);
            }

            if (dataSet.Tables.Count > 0)
            {
               IList<IConfiguration> configurations = new List<IConfiguration>();

               // One flag covers the whole list: a single bad row anywhere marks the entire result
               // invalid, yet every row is still returned.
               bool isConfigurationListValid = true;
               foreach (DataRow row in dataSet.Tables[0].Rows)
               {
                  // Enum columns pass through Convert and Enum.ToObject, so the numeric column
                  // type need not match exactly; values with no named enum member are still
                  // accepted as plain numbers.
                  Configuration configuration = new Configuration
                     {
                        DatabaseId = (long)row["id"],
                        Tag = (string)row["tag"],
                        Number = (long)row["configNumber"],
                        TimeZone = (ConfigurationTimeZone)Enum.ToObject(
                           typeof (ConfigurationTimeZone),
                           Convert.ToInt32(row["timezone"], CultureInfo.InvariantCulture)),
                        Flags = (ConfigurationFlags)Enum.ToObject(
                           typeof (ConfigurationFlags),
                           Convert.ToInt32(row["flags"], CultureInfo.InvariantCulture)),
                        DataIntegrity =
                           (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType),
                                                            Convert.ToByte(row["dataIntegrity"],
                                                                           CultureInfo.
                                                                              InvariantCulture))
                     };

                  // fetch checksum from database
                  int checksumFromDb = (int)row["crc"];
                  // calculate checksum
                  int checksumInApplication = Checksum.CalculateChecksum(configuration);
                  if (checksumFromDb != checksumInApplication)
                  {
                     isConfigurationListValid = false;
                  }

                  configurations.Add(configuration);
               }

               // get channels, group, limits, report type
               foreach (Configuration configuration in configurations)
               {
                  // Child loading starts only after all configuration rows are built; from here on
                  // the command holds the child queries, not the caller's query.
                  DatabaseResultList<IChannel> channels = GetChannels(configuration.DatabaseId, command);
                  configuration.AddChannels(channels.Results);
                  if (!channels.IsChecksumValid)
                  {
                     isConfigurationListValid = false;
                  }

                  DatabaseResultList<IBatchSetting> batchSettings =
                     GetBatchSettings(configuration.DatabaseId, command);
                  configuration.AddBatchSettings(batchSettings.Results);
                  if (!batchSettings.IsChecksumValid)
                  {
                     isConfigurationListValid = false;
                  }

                  DatabaseResultList<ILimit> limits = GetLimits(configuration.DatabaseId, command);
                  configuration.AddLimits(limits.Results);
                  if (!limits.IsChecksumValid)
                  {
                     isConfigurationListValid = false;
                  }

                  // Report types have no validity flag, so they cannot make the list invalid.
                  IList<IAnalysis> reportTypes = GetReportTypes(configuration.DatabaseId, command);
                  configuration.AddReportTypes(reportTypes);
               }
               var returnValue = new DatabaseResultList<IConfiguration>(configurations, isConfigurationListValid);
               return returnValue;
            }
         }
         // Null only when the fill produced no table; an empty table gives an empty, valid list.
         return null;
      }

      /// <summary>
      /// Loads the analog channels and then the digital channels of one configuration into a single
      /// list, so analog channels always come first whatever their numbers. A checksum mismatch in
      /// either kind sets the shared flag to false without dropping the channel.
      /// </summary>
      private static DatabaseResultList<IChannel> GetChannels(long configurationId, NpgsqlCommand command)
      {
         bool areChannelsValid = true;

         IList<IChannel> channels = new List<IChannel>();

         // analog channels
         command.CommandText = PGResources.Sql_SelectAnalogChannels;

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@configurationRef", configurationId);

         using (DataSet ds = new DataSet {Locale = CultureInfo.InvariantCulture})
         {
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
               adapter.Fill(ds);
            }

            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
               foreach (DataRow row in ds.Tables[0].Rows)
               {
                  AnalogChannel analogChannel = new AnalogChannel();
                  analogChannel.DatabaseId = (long)row["id"];
                  // Direct unboxing casts need exact column types, int for channelNumber, bigint
                  // for id and text for the strings; a null in these columns throws
                  // InvalidCastException.
                  analogChannel.ChannelNumber = (int)row["channelNumber"];
                  analogChannel.Tag = (string)row["tag"];
                  analogChannel.MeasurementUnit = (string)row["unit"];
                  analogChannel.Precision = Convert.ToByte(row["precision"], CultureInfo.InvariantCulture);
                  analogChannel.ProcessValue = (string)row["processValue"];
                  analogChannel.AnalogValueType =
                     (AnalogChannelValueType)Enum.ToObject(typeof(AnalogChannelValueType),
                                                           Convert.ToByte(row["typeFlag"],
                                                                          CultureInfo.InvariantCulture));
                  // Stored as a byte and turned back with DatabaseHelper.ByteToBool, the
                  // counterpart of the BoolToByte used in AddAnalogChannel.
                  analogChannel.IsIntegration =
                     DatabaseHelper.ByteToBool(Convert.ToByte(row["integration"], CultureInfo.InvariantCulture));
                  analogChannel.IntegrationDimension = (string)row["integrationDim"];
                  // Stored as an integer; DatabaseHelper.IntToFloat reverses the FloatToInt
                  // applied on insert.
                  analogChannel.Scale = DatabaseHelper.IntToFloat((int)row["scale"]);
                  analogChannel.StandardUnit =
                     (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId),
                                                       Convert.ToInt32(row["standardUnit"], CultureInfo.InvariantCulture));
                  analogChannel.GuiUnit =
                     (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId),
                                                       Convert.ToInt32(row["guiUnit"], CultureInfo.InvariantCulture));
                  analogChannel.StandardFormat =
                     (AutoRanging.FormatId)Enum.ToObject(typeof(AutoRanging.FormatId),
                                                         Convert.ToByte(row["standardFormat"], CultureInfo.InvariantCulture));
                  analogChannel.GuiFormat =
                     (AutoRanging.FormatId)Enum.ToObject(typeof(AutoRanging.FormatId),
                                                         Convert.ToByte(row["guiFormat"], CultureInfo.InvariantCulture));
                  analogChannel.DataIntegrity =
                     (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType),
                                                      Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture));
                  // get checksum
                  int checksumFromDb = (int)row["crc"];
                  // calculate checksum
                  int checksumInApplication = Checksum.CalculateChecksum(analogChannel);
                  if (checksumFromDb != checksumInApplication)
                  {
                     areChannelsValid = false;
                  }
                  
                  channels.Add(analogChannel);
               }
            }
         }

         // digital channels

         command.CommandText = PGResources.Sql_SelectDigitalChannels;

         // The digital query reuses the command and replaces the analog parameters.
         command.Parameters.Clear();
         command.Parameters.AddWithValue("@configurationRef", configurationId);

         using (DataSet ds = new DataSet {Locale = CultureInfo.InvariantCulture})
         {
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
               adapter.Fill(ds);
            }

            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
               foreach (DataRow row in ds.Tables[0].Rows)
               {
                  DigitalChannel digitalChannel = new DigitalChannel();
                  digitalChannel.DatabaseId = (long)row["id"];
                  digitalChannel.ChannelNumber = (int)row["channelNumber"];
                  digitalChannel.Tag = (string)row["tag"];
                  digitalChannel.LowStateText = (string)row["lowStateText"];
                  digitalChannel.HighStateText = (string)row["highStateText"];
                  digitalChannel.MeasurementUnit = (string)row["unit"];
                  digitalChannel.DigitalValueType =
                     (DigitalChannelValueType)Enum.ToObject(typeof(DigitalChannelValueType),
                                                            Convert.ToByte(row["typeFlag"],
                                                                           CultureInfo.InvariantCulture));
                  digitalChannel.DataIntegrity =
                     (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType),
                                                      Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture));
                  // get checksum
                  int checksumFromDb = (int)row["crc"];
                  // calculate checksum
                  int checksumInApplication = Checksum.CalculateChecksum(digitalChannel);
                  if (checksumFromDb != checksumInApplication)
                  {
                     areChannelsValid = false;
                  }
                  
                  channels.Add(digitalChannel);
               }
            }
         }

         DatabaseResultList<IChannel> returnValue = new DatabaseResultList<IChannel>(channels, areChannelsValid);
         return returnValue;
      }

      /// <summary>
      /// Reads the batch settings of a configuration, each with its channel groups and their
      /// channel numbers loaded through GetGroup. Only the batch-setting rows are checksum-checked;
      /// groups and group memberships carry no checksum.
      /// </summary>
      private static DatabaseResultList<IBatchSetting> GetBatchSettings(long configurationId, NpgsqlCommand command)
      {
         IList<IBatchSetting> batchSettings = new List<IBatchSetting>();
         bool isChecksumValid = true;

         command.CommandText = PGResources.Sql_SelectBatchSettings;

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@configurationRef", configurationId);

         using (DataSet ds = new DataSet {Locale = CultureInfo.InvariantCulture})
         {
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
               adapter.Fill(ds);
            }

            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
               foreach (DataRow row in ds.Tables[0].Rows)
               {
                  BatchSetting batchSetting = new BatchSetting();
                  batchSetting.DatabaseId = (long)row["id"];
                  // Convert.ToUInt16 throws OverflowException for values outside 0 to 65535.
                  batchSetting.Number = Convert.ToUInt16(row["number"], CultureInfo.InvariantCulture);
                  batchSetting.Description = (string)row["description"];
                  batchSetting.Flags = (int)row["flags"];
                  batchSetting.DataIntegrity =
                     (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType),
                                                      Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture));
                  
                  // get checksum
                  int checksumFromDb = (int)row["crc"];
                  // calculate checksum
                  int checksumInApplication = Checksum.CalculateChecksum(batchSetting);
                  if (checksumFromDb != checksumInApplication)
                  {
                     isChecksumValid = false;
                  }

                  batchSettings.Add(batchSetting);
               }

               // Groups are fetched after every batch-setting row is built; each GetGroup call
               // overwrites the command's query and parameters.
               foreach (BatchSetting bs in batchSettings)
               {
                  // AddRange exists on the concrete BatchSetting, which is why this loop iterates
                  // with that type; it appends this setting's groups.
                  bs.AddRange(GetGroup(bs.DatabaseId, command));
               }
            }
         }

         DatabaseResultList<IBatchSetting> returnValue = new DatabaseResultList<IBatchSetting>(batchSettings,
            isChecksumValid);
         return returnValue;
      }

      /// <summary>
      /// Loads the channel groups of one batch setting and then, for each, its channel numbers
      /// through GetChannelsInGroup; no rows give an empty list.
      /// </summary>
      private static IList<IChannelGroup> GetGroup(long batchSettingsId, NpgsqlCommand command)
      {
         IList<IChannelGroup> group = new List<IChannelGroup>();

         command.CommandText = PGResources.Sql_SelectChannelGroups;

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@batchSettingsRef", batchSettingsId);

         using (DataSet ds = new DataSet {Locale = CultureInfo.InvariantCulture})
         {
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
               adapter.Fill(ds);
            }
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
               foreach (DataRow row in ds.Tables[0].Rows)
               {
                  IChannelGroup newGroup = new ChannelGroup();
                  newGroup.Name = (string)row["name"];
                  newGroup.DatabaseId = (long)row["id"];
                  newGroup.Number = Convert.ToUInt16(row["groupNumber"], CultureInfo.InvariantCulture);
                  group.Add(newGroup);
               }
               foreach (ChannelGroup theGroup in group)
               {
                  // ChannelInGroup is assigned on the concrete ChannelGroup type, which is why
                  // this loop iterates with that type.
                  theGroup.ChannelInGroup = GetChannelsInGroup(theGroup.DatabaseId, command);
               }
            }
         }

         return group;
      }

      /// <summary>
      /// Returns the channel references of one group as a number plus an analog flag.
      /// AddChannelInGroup writes channelType as 0 for analog and 1 for digital, and
      /// DatabaseHelper.IsAnalogChannel turns that byte back into the flag.
      /// </summary>
      private static IList<IChannelNumber> GetChannelsInGroup(long groupId, NpgsqlCommand command)
      {
         List<IChannelNumber> channelInGroup = new List<IChannelNumber>();

         command.CommandText = PGResources.Sql_SelectChannelInGroup;

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@groupRef", groupId);

         using (DataSet ds = new DataSet {Locale = CultureInfo.InvariantCulture})
         {
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
               adapter.Fill(ds);
            }

            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
               foreach (DataRow row in ds.Tables[0].Rows)
               {
                  int number = (int)row["channelNumber"];
                  byte type = Convert.ToByte(row["channelType"], CultureInfo.InvariantCulture);
                  bool isAnalog = DatabaseHelper.IsAnalogChannel(type);

                  channelInGroup.Add(new ChannelNumber(number, isAnalog));
               }
            }
         }
         return channelInGroup;
      }

      /// <summary>
      /// Reads the limit settings of a configuration with the same per-row checksum check as the
      /// other readers; an empty table simply gives an empty, valid list.
      /// </summary>
      private static DatabaseResultList<ILimit> GetLimits(long configurationId, NpgsqlCommand command)
      {
         IList<ILimit> limits = new List<ILimit>();
         bool isChecksumValid = true;

         command.CommandText = PGResources.Sql_SelectLimitSettings;

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@configurationRef", configurationId);

         using (DataSet ds = new DataSet {Locale = CultureInfo.InvariantCulture})
         {
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
               adapter.Fill(ds);
            }

            if (ds.Tables.Count > 0)
            {
               foreach (DataRow row in ds.Tables[0].Rows)
               {
                  Limit limit = new Limit();
                  limit.DatabaseId = (long)row["id"];
                  limit.Number = Convert.ToUInt16(row["limitNumber"], CultureInfo.InvariantCulture);
                  // The mode is kept as a raw byte, not mapped to an enum.
                  limit.Mode = Convert.ToByte(row["limitMode"], CultureInfo.InvariantCulture);
                  limit.Description = (string)row["limitName"];
                  limit.DataIntegrity =
                     (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType),
                                                      Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture));
                  
                  // get checksum
                  int checksumFromDb = (int)row["crc"];
                  // calculate checksum
                  int checksumInApplication = Checksum.CalculateChecksum(limit);
                  if (checksumFromDb != checksumInApplication)
                  {
                     isChecksumValid = false;
                  }
                  
                  limits.Add(limit);
               }
            }
         }

         var returnValue = new DatabaseResultList<ILimit>(limits, isChecksumValid);
         return returnValue;
      }

      /// <summary>
      /// Reads the analysis entries of a configuration. The parameter is bound with an explicit
      /// Bigint type instead of AddWithValue, and analysisMode and analysisFlag are unboxed as int,
      /// so those columns must be four-byte integers.
      /// </summary>
      private static IList<IAnalysis> GetReportTypes(long configurationId, NpgsqlCommand command)
      {
         IList<IAnalysis> analysis = new List<IAnalysis>();

         command.CommandText = PGResources.Sql_SelectReportTypes;

         command.Parameters.Clear();
         command.Parameters.Add("@configurationRef", NpgsqlDbType.Bigint);
         command.Parameters[0].Value = configurationId;

         using (DataSet ds = new DataSet {Locale = CultureInfo.InvariantCulture})
         {
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
               adapter.Fill(ds);
            }

            if (ds.Tables.Count > 0)
            {
               foreach (DataRow row in ds.Tables[0].Rows)
               {
                  long id = (long)row["id"];
                  AnalysisType analysisType = (AnalysisType)Enum.ToObject(typeof(AnalysisType), (int)row["analysisMode"]);
                  int analysisFlag = (int)row["analysisFlag"];

                  Analysis theAnalysis = new Analysis(analysisType, analysisFlag);
                  theAnalysis.DatabaseId = id;

                  analysis.Add(theAnalysis);
               }
            }
         }
         return analysis;
      }
      
      /// <summary>
      /// Inserts one analog channel row and writes the id returned by the insert's scalar into
      /// channel.DatabaseId. The checksum is taken from the channel as passed and stored with the
      /// row; GetChannels recomputes it from the fields it reads back.
      /// </summary>
      private static void AddAnalogChannel(long configurationId, IAnalogChannel channel, NpgsqlCommand command)
      {
         command.CommandText = PGResources.Sql_InsertAnalogChannel;

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@configurationRef", configurationId);
         command.Parameters.AddWithValue("@channelNumber", channel.ChannelNumber);
         // Enum fields are stored as the byte or int chosen by these casts; GetChannels reads them
         // back with matching Convert calls.
         command.Parameters.AddWithValue("@typeFlag", (byte)channel.AnalogValueType);
         command.Parameters.AddWithValue("@dataIntegrity", (byte)channel.DataIntegrity);
         command.Parameters.AddWithValue("@tag", channel.Tag);
         command.Parameters.AddWithValue("@unit", channel.MeasurementUnit);
         command.Parameters.AddWithValue("@processValue", channel.ProcessValue);
         command.Parameters.AddWithValue("@precision", channel.Precision);
         command.Parameters.AddWithValue("@integration", DatabaseHelper.BoolToByte(channel.IsIntegration));
         command.Parameters.AddWithValue("@integrationDim", channel.IntegrationDimension);
         // Converted with DatabaseHelper.FloatToInt for an integer column; GetChannels reverses it
         // with IntToFloat.
         command.Parameters.AddWithValue("@scale", DatabaseHelper.FloatToInt(channel.Scale));
         command.Parameters.AddWithValue("@standardUnit", (int)channel.StandardUnit);
         command.Parameters.AddWithValue("@guiUnit", (int)channel.GuiUnit);
         command.Parameters.AddWithValue("@standardFormat", (byte)channel.StandardFormat);
         command.Parameters.AddWithValue("@guiFormat", (byte)channel.GuiFormat);

         int crc = Checksum.CalculateChecksum(channel);
         command.Parameters.AddWithValue("@crc", crc);

         channel.DatabaseId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Digital counterpart of AddAnalogChannel: inserts the row with its state texts, unit and
      /// checksum, and stores the returned id in channel.DatabaseId.
      /// </summary>
      private static void AddDigitalChannel(long configurationId, IDigitalChannel channel, NpgsqlCommand command)
      {
         command.CommandText = PGResources.Sql_InsertDigitalChannel;

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@configurationRef", configurationId);
         command.Parameters.AddWithValue("@channelNumber", channel.ChannelNumber);
         command.Parameters.AddWithValue("@typeFlag", (byte)channel.DigitalValueType);
         command.Parameters.AddWithValue("@dataIntegrity", (byte)channel.DataIntegrity);
         command.Parameters.AddWithValue("@tag", channel.Tag);
         command.Parameters.AddWithValue("@lowStateText", channel.LowStateText);
         command.Parameters.AddWithValue("@highStateText", channel.HighStateText);
         command.Parameters.AddWithValue("@unit", channel.MeasurementUnit);

         int crc = Checksum.CalculateChecksum(channel);
         command.Parameters.AddWithValue("@crc", crc);

         channel.DatabaseId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Inserts a batch setting, stores its new id, then inserts each of its groups under that id.
      /// The groups need the id, which is why their loop comes after ExecuteScalar.
      /// </summary>
      private static void AddBatchSettings(long configurationId, IBatchSetting batchSetting, NpgsqlCommand command)
      {
         command.CommandText = PGResources.Sql_InsertBatchSetting;

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@configurationRef", configurationId);
         // Cast to int for the insert; GetBatchSettings narrows it back with Convert.ToUInt16.
         command.Parameters.AddWithValue("@number", (int)batchSetting.Number);
         command.Parameters.AddWithValue("@description", batchSetting.Description);
         command.Parameters.AddWithValue("@flags", batchSetting.Flags);
         command.Parameters.AddWithValue("@dataIntegrity", (byte)batchSetting.DataIntegrity);

         int crc = Checksum.CalculateChecksum(batchSetting);
         command.Parameters.AddWithValue("@crc", crc);

         batchSetting.DatabaseId =
            Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

         foreach (IChannelGroup item in batchSetting.Groups)
         {
            AddChannelGroup(batchSetting.DatabaseId, item, command);
         }
      }

      /// <summary>
      /// Inserts one channel group under a batch setting, keeps its returned id in
      /// group.DatabaseId, then inserts each channel reference of the group under that id. No
      /// checksum is written for groups.
      /// </summary>
      private static void AddChannelGroup(long batchSettingId, IChannelGroup group, NpgsqlCommand command)
      {
         command.CommandText = PGResources.Sql_InsertChannelGroup;

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@batchSettingsRef", batchSettingId);
         command.Parameters.AddWithValue("@name", group.Name);
         command.Parameters.AddWithValue("@groupNumber", (int)group.Number);

         group.DatabaseId = Convert.ToInt64(command.ExecuteScalar(),
                                            CultureInfo.InvariantCulture);

         foreach (IChannelNumber item in group.ChannelInGroup)
         {
            AddChannelInGroup(group.DatabaseId, item, command);
         }
      }

      /// <summary>
      /// Inserts one group-membership row; no id is read back, so ExecuteNonQuery is enough.
      /// </summary>
      private static void AddChannelInGroup(long groupId, IChannelNumber channelInGroup, NpgsqlCommand command)
      {
         command.CommandText = PGResources.Sql_InsertChannelInGroup;

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@groupRef", groupId);
         command.Parameters.AddWithValue("@channelNumber", channelInGroup.Number);
         // Analog is written as 0 and digital as 1; GetChannelsInGroup maps the byte back through
         // DatabaseHelper.IsAnalogChannel.
         command.Parameters.AddWithValue("@channelType", channelInGroup.IsAnalog ? (byte)0 : (byte)1);

         command.ExecuteNonQuery();
      }

      /// <summary>
      /// Inserts one limit with its checksum, computed from the limit as passed before any
      /// parameter is bound, and stores the returned id in limit.DatabaseId.
      /// </summary>
      private static void AddLimit(long configurationId, ILimit limit, NpgsqlCommand command)
      {
         int crc = Checksum.CalculateChecksum(limit);

         command.CommandText = PGResources.Sql_InsertLimitSetting;

         command.Parameters.Clear();
         command.Parameters.AddWithValue("@configurationRef", configurationId);
         // Widened to Int32 through Convert; GetLimits narrows it back with Convert.ToUInt16.
         command.Parameters.AddWithValue("@limitNumber", Convert.ToInt32(limit.Number, CultureInfo.InvariantCulture));
         command.Parameters.AddWithValue("@limitName", limit.Description);
         command.Parameters.AddWithValue("@limitMode", limit.Mode);
         command.Parameters.AddWithValue("@dataIntegrity", (byte)limit.DataIntegrity);
         command.Parameters.AddWithValue("@crc", crc);

         limit.DatabaseId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Inserts one analysis entry with explicitly typed Bigint and Integer parameters, matching
      /// the int unboxing in GetReportTypes, and stores the returned id in analysis.DatabaseId. No
      /// checksum is written.
      /// </summary>
      private static void AddReportType(long configurationId, IAnalysis analysis, NpgsqlCommand command)
      {
         command.CommandText = PGResources.Sql_InsertReportType;

         command.Parameters.Clear();
         command.Parameters.Add("@configurationRef", NpgsqlDbType.Bigint);
         command.Parameters[0].Value = configurationId;
         command.Parameters.Add("@analysisMode", NpgsqlDbType.Integer);
         command.Parameters[1].Value = (int)analysis.AnalysisType;
         command.Parameters.Add("@analysisFlag", NpgsqlDbType.Integer);
         command.Parameters[2].Value = analysis.AnalysisFlag;

         analysis.DatabaseId = Convert.ToInt64(command.ExecuteScalar(),
                                               CultureInfo.InvariantCulture);
      }

      #endregion
   }
}
