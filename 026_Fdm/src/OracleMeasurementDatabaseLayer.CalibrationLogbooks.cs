/*
 * Writes the contents of calibration logbooks to Oracle and finds the time span of the values
 * stored for a channel. All the work goes through an OracleCommand that the caller supplies, so
 * connection and transaction handling stay with the caller. Each insert method reuses that command
 * for every row: it sets the command text, clears the parameters, adds them again in a fixed order
 * and executes. Scalar results and references become one typed row per block, with float values
 * converted to integers. The other block kinds are serialized with BinaryFormatter into a blob
 * tagged by a result type, and rows are numbered from 1 within each block kind under the caller's
 * logbookRef.
 */
using System;
using System.Data;
using System.Globalization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities;
using Oracle.DataAccess.Client;
using Jalvirio.Fdm.Database.GenericAdapter;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;
namespace Jalvirio.Fdm.Database.OracleAdapter
{
    internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {

        #region Methods

        /// <summary>
        /// Returns the earliest and latest timestamp the channel has inside maximumPeriod, flagged
        /// true. When nothing is found it returns maximumPeriod itself flagged false, so the flag
        /// is the only way a caller can tell a real range from the fallback. The command's previous
        /// text and parameters are replaced, so the command can be shared with other calls.
        /// </summary>
        private static IMeasurementRangeInfo GetAvailableMeasurementsRange(IChannel channel, IPeriod maximumPeriod, OracleCommand command)
        {
            // determine time frame of uploaded values
            if (channel.IsAnalog)
            {
                command.CommandText = ORResources.Sql_SelectMinMaxAnalogChannel;
            }
            else
            {
                command.CommandText = ORResources.Sql_SelectMinMaxDigitalChannel;
            }

            // Clearing is required because the command is reused; parameters left from an earlier
            // statement would otherwise be bound as well.
            command.Parameters.Clear();
            // The placeholder name follows the channel kind so that it matches the SQL chosen
            // above; the channel's database id is the key in both cases.
            command.Parameters.Add(channel.IsAnalog ? ":analogChannelRef" : ":digitalChannelRef", channel.DatabaseId);
            // Stop time is added before start time. ODP.NET binds by position unless BindByName is
            // set on the command, so this order has to match the placeholder order in the resource
            // SQL; swapping these two lines would swap the bounds.
            command.Parameters.Add(":stopTime", maximumPeriod.StopTime);
            command.Parameters.Add(":startTime", maximumPeriod.StartTime);

            // The DataSet holds the result only long enough to read one row and is disposed when
            // this block ends.
            using (DataSet result = new DataSet())
            {
                // The invariant locale makes the DataSet's string comparison and sorting
                // independent of the machine's regional settings.
                result.Locale = CultureInfo.InvariantCulture;

                using (OracleDataAdapter adapter = new OracleDataAdapter(command))
                {
                    // Fill opens the command's connection if it is closed and closes it again
                    // afterwards; an already open connection is left open.
                    adapter.Fill(result);
                }

                // A missing table or an empty result both fall through to the fallback return at
                // the end of the method.
                if ((result.Tables.Count > 0) && (result.Tables[0].Rows.Count > 0))
                {
                    DataRow row = result.Tables[0].Rows[0];

                    // Columns 0 and 1 are read as the minimum and maximum timestamps; a null in
                    // either one counts as no data, so a half-known range is never returned.
                    if (row.IsNull(0) || row.IsNull(1))
                    {
                        // no data available
                        return new MeasurementRangeInfo(maximumPeriod, false);
                    }
                    else
                    {
                        DateTime minTimestamp = (DateTime)row[0];
                        DateTime maxTimestamp = (DateTime)row[1];

                        // Example: values stored from 08:00 to 09:30 within a requested day give
                        // the range 08:00 to 09:30 rather than the whole day.
                        return new MeasurementRangeInfo(new Period(minTimestamp, maxTimestamp), true);
                    }
                }
            }

            return new MeasurementRangeInfo(maximumPeriod, false);
        }

        /// <summary>
        /// Stores the three block lists of an analyzer calibration logbook under logbookRef: result
        /// blocks as event rows, then additional-info blocks and point blocks as serialized blobs.
        /// Each statement runs as soon as its parameters are set, so an exception part way through
        /// stops the method with the earlier statements already executed.
        /// </summary>
        private static void InsertAnalyzerCalibrationLogbook(IAnalyzerCalibrationLogbook analyzerCalibrationLogbook, OracleCommand command, long logbookRef, LogbookDatabaseWrapper wrapper)
        {
            #region ResultBlocks Block

            // The counter supplies the event number, which starts at 1 for the first result block.
            int count = 0;
            foreach (IAnalyzerCalResultBlock resultBlock in analyzerCalibrationLogbook.ResultBlocks)
            {
                count++;

                // The same statement name is used for every result block; only the parameter
                // values change between executions.
                command.CommandText = "insertCalibrationEvent";
                command.Parameters.Clear();
                // Each parameter is created with an explicit Oracle type and then filled by index,
                // so the index in the second half of each line must equal the position at which
                // that parameter was added.
                command.Parameters.Add(new OracleParameter("logbookRef", OracleDbType.Int64)); command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new OracleParameter("eventNumber", OracleDbType.Int16)); command.Parameters[1].Value = count;
                command.Parameters.Add(new OracleParameter("eventDescription", OracleDbType.NVarchar2)); command.Parameters[2].Value = resultBlock.Description;
                // The float result is stored in an Int32 parameter only after
                // DatabaseHelper.FloatToInt has converted it.
                command.Parameters.Add(new OracleParameter("eventResult", OracleDbType.Int32)); command.Parameters[3].Value = DatabaseHelper.FloatToInt(resultBlock.Result);
                command.Parameters.Add(new OracleParameter("resultUnit", OracleDbType.Int16)); command.Parameters[4].Value = resultBlock.ResultUnit;
                command.Parameters.Add(new OracleParameter("guiUnit", OracleDbType.Int16)); command.Parameters[5].Value = resultBlock.GuiUnit;
                command.Parameters.Add(new OracleParameter("guiPrecision", OracleDbType.Int16)); command.Parameters[6].Value = resultBlock.GuiPrecision;
                // Event rows carry the wrapper's integrity flag and checksum rather than a
                // checksum of the block itself, unlike the blob rows below.
                command.Parameters.Add(new OracleParameter("dataIntegrity", OracleDbType.Int16)); command.Parameters[7].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new OracleParameter("checksum", OracleDbType.Int32)); command.Parameters[8].Value = wrapper.Checksum;
                command.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Decimal)); command.Parameters[9].Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
            }

            #endregion

            #region AdditionalInfo Block

            // Numbering restarts at 1 here, so a result block and an additional-info block can
            // share a number; the resultType column tells the blob rows apart. Example: two result
            // blocks and three additional blocks give events 1 and 2, and data rows 1, 2 and 3.
            count = 0;
            foreach (IAnalyzerCalAdditionalInfoBlock additionalInfoBlock in analyzerCalibrationLogbook.AdditionalBlocks)
            {
                count++;

                byte[] buffer;
                // Each block is serialized to a byte array with a new formatter and memory stream;
                // ToArray copies the bytes out before the stream is disposed.
                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // Serialize writes the block's whole object graph, so the blob holds
                    // everything the block's serializable fields reference.
                    formatter.Serialize(memoryStream, additionalInfoBlock);
                    buffer = memoryStream.ToArray();
                }

                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new OracleParameter("logbookRef", OracleDbType.Int64)); command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new OracleParameter("calibrationNumber", OracleDbType.Int16)); command.Parameters[1].Value = count;
                command.Parameters.Add(new OracleParameter("resultType", OracleDbType.Int16)); command.Parameters[2].Value = (int)CalibrationResultType.AdditionalInfo;
                // The blob parameter is sized to the exact byte length of the serialized block.
                command.Parameters.Add(new OracleParameter("calibrationData", OracleDbType.Blob, buffer.Length)); command.Parameters[3].Value = buffer;
                command.Parameters.Add(new OracleParameter("dataIntegrity", OracleDbType.Int16)); command.Parameters[4].Value = wrapper.DataIntegrity;
                // For blob rows, Checksum.CalculateChecksum computes the checksum from the block
                // itself, while dataIntegrity still comes from the wrapper.
                command.Parameters.Add(new OracleParameter("checksum", OracleDbType.Int32)); command.Parameters[5].Value = Checksum.CalculateChecksum(additionalInfoBlock);
                command.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Decimal)); command.Parameters[6].Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
            }

            #endregion

            #region PointBlocks Block

            // Point blocks reuse the data statement and restart their numbering at 1; the
            // PointData result type keeps them apart from the additional-info rows of the same
            // logbook.
            count = 0;
            foreach (IAnalyzerCalPointBlock pointBlock in analyzerCalibrationLogbook.PointBlocks)
            {
                count++;
                byte[] buffer;
                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    formatter.Serialize(memoryStream, pointBlock);
                    buffer = memoryStream.ToArray();
                }

                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new OracleParameter("logbookRef", OracleDbType.Int64)); command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new OracleParameter("calibrationNumber", OracleDbType.Int16)); command.Parameters[1].Value = count;
                command.Parameters.Add(new OracleParameter("resultType", OracleDbType.Int16)); command.Parameters[2].Value = (int)CalibrationResultType.PointData;
                command.Parameters.Add(new OracleParameter("calibrationData", OracleDbType.Blob, buffer.Length)); command.Parameters[3].Value = buffer;
                command.Parameters.Add(new OracleParameter("dataIntegrity", OracleDbType.Int16)); command.Parameters[4].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new OracleParameter("checksum", OracleDbType.Int32)); command.Parameters[5].Value = Checksum.CalculateChecksum(pointBlock);
                command.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Decimal)); command.Parameters[6].Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
            }

            #endregion
        }

        /// <summary>
        /// Stores a general calibration logbook under logbookRef in five passes. Events and
        /// references go in as typed rows, then data sets, standard additions and samples as
        /// serialized blobs. Each pass numbers its rows from 1, and every statement runs at once on
        /// the shared command.
        /// </summary>
        private static void InsertCalibrationLogbook(ICalibrationLogbook calibrationLogbook, OracleCommand command, long logbookRef, LogbookDatabaseWrapper wrapper)
        {
            #region Events

            int count = 0;
            foreach (ICalResultBlock result in calibrationLogbook.CalibrationEvents)
            {
                count++;

                command.CommandText = "insertCalibrationEvent";
                command.Parameters.Clear();
                // These parameter names differ from the analyzer variant. Under positional
                // binding, which ODP.NET uses unless the caller sets BindByName, only the order
                // and types of the parameters matter.
                command.Parameters.Add(new OracleParameter("logbookRefParam", OracleDbType.Int64)); command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new OracleParameter("eventNumberParam", OracleDbType.Int16)); command.Parameters[1].Value = count;
                command.Parameters.Add(new OracleParameter("eventDescription", OracleDbType.NVarchar2)); command.Parameters[2].Value = result.Description;
                command.Parameters.Add(new OracleParameter("eventResult", OracleDbType.Int32)); command.Parameters[3].Value = DatabaseHelper.FloatToInt(result.Result);
                command.Parameters.Add(new OracleParameter("resultUnitParam", OracleDbType.Int16)); command.Parameters[4].Value = result.ResultUnit;
                command.Parameters.Add(new OracleParameter("guiUnitParam", OracleDbType.Int16)); command.Parameters[5].Value = result.GuiUnit;
                command.Parameters.Add(new OracleParameter("guiPrecisionParam", OracleDbType.Int16)); command.Parameters[6].Value = result.GuiPrecision;
                command.Parameters.Add(new OracleParameter("dataIntegrity", OracleDbType.Int16)); command.Parameters[7].Value = wrapper.DataIntegrity;
                // As with analyzer events, the checksum here is the wrapper's, and every event of
                // the logbook shares it.
                command.Parameters.Add(new OracleParameter("checksum", OracleDbType.Int32)); command.Parameters[8].Value = wrapper.Checksum;
                command.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Decimal)); command.Parameters[9].Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
            }

            #endregion

            // References are numbered from 1, independently of the events, in the
            // calibrationNumber column.
            count = 0;
            foreach (ICalReferenceBlock reference in calibrationLogbook.References)
            {
                count++;

                command.CommandText = "insertCalibrationReference";
                command.Parameters.Clear();
                // Twenty-two input parameters follow in fixed order, then one output. Nominal,
                // raw, instantaneous and temperature values are each sent as a converted value
                // followed by its unit, display unit and display precision.
                command.Parameters.Add(new OracleParameter("logbookRefParam", OracleDbType.Int64)); command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new OracleParameter("calibrationNumber", OracleDbType.Int16)); command.Parameters[1].Value = count;
                command.Parameters.Add(new OracleParameter("calibrationValidity", OracleDbType.Int16)); command.Parameters[2].Value = reference.Validity;
                // Every float in a reference goes through DatabaseHelper.FloatToInt because these
                // columns are bound as Int32.
                command.Parameters.Add(new OracleParameter("nominalValue", OracleDbType.Int32)); command.Parameters[3].Value = DatabaseHelper.FloatToInt(reference.NominalValue);
                command.Parameters.Add(new OracleParameter("nominalUnit", OracleDbType.Int16)); command.Parameters[4].Value = reference.NominalUnit;
                command.Parameters.Add(new OracleParameter("nominalGuiUnit", OracleDbType.Int16)); command.Parameters[5].Value = reference.NominalGuiUnit;
                command.Parameters.Add(new OracleParameter("nominalGuiPrecision", OracleDbType.Int16)); command.Parameters[6].Value = reference.NominalGuiPrecision;
                command.Parameters.Add(new OracleParameter("rawValue", OracleDbType.Int32)); command.Parameters[7].Value = DatabaseHelper.FloatToInt(reference.RawValue);
                command.Parameters.Add(new OracleParameter("rawUnit", OracleDbType.Int16)); command.Parameters[8].Value = reference.RawUnit;
                command.Parameters.Add(new OracleParameter("rawGuiUnit", OracleDbType.Int16)); command.Parameters[9].Value = reference.RawGuiUnit;
                command.Parameters.Add(new OracleParameter("rawGuiPrecision", OracleDbType.Int16)); command.Parameters[10].Value = reference.RawGuiPrecision;
                command.Parameters.Add(new OracleParameter("instantaneousValue", OracleDbType.Int32)); command.Parameters[11].Value = DatabaseHelper.FloatToInt(reference.InstantaneousValue);
                command.Parameters.Add(new OracleParameter("instantaneousUnit", OracleDbType.Int16)); command.Parameters[12].Value = reference.InstantaneousUnit;
                command.Parameters.Add(new OracleParameter("instantaneousGuiUnit", OracleDbType.Int16)); command.Parameters[13].Value = reference.InstantaneousGuiUnit;
                command.Parameters.Add(new OracleParameter("instantaneousGuiPrecision", OracleDbType.Int16)); command.Parameters[14].Value = reference.InstantaneousGuiPrecision;
                command.Parameters.Add(new OracleParameter("temperatureValue", OracleDbType.Int32)); command.Parameters[15].Value = DatabaseHelper.FloatToInt(reference.Temperature);
                command.Parameters.Add(new OracleParameter("temperatureUnit", OracleDbType.Int16)); command.Parameters[16].Value = reference.TemperatureUnit;
                command.Parameters.Add(new OracleParameter("temperatureGuiUnit", OracleDbType.Int16)); command.Parameters[17].Value = reference.TemperatureGuiUnit;
                command.Parameters.Add(new OracleParameter("temperatureGuiPrecision", OracleDbType.Int16)); command.Parameters[18].Value = reference.TemperatureGuiPrecision;
                // SettingTime is bound as an Int32 under the name setupTimeParam, with no
                // conversion.
                command.Parameters.Add(new OracleParameter("setupTimeParam", OracleDbType.Int32)); command.Parameters[19].Value = reference.SettingTime;
                command.Parameters.Add(new OracleParameter("dataIntegrity", OracleDbType.Int16)); command.Parameters[20].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new OracleParameter("checksum", OracleDbType.Int32)); command.Parameters[21].Value = wrapper.Checksum;
                command.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Decimal)); command.Parameters[22].Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
            }

            #region DataSets Block

            // Data sets, standard additions and samples each restart their numbering at 1 and are
            // told apart by resultType, just like the blob rows of the analyzer logbook.
            count = 0;
            foreach (ICalDataSetBlock dataSet in calibrationLogbook.DataSets)
            {
                count++;

                byte[] buffer;
                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    formatter.Serialize(memoryStream, dataSet);
                    buffer = memoryStream.ToArray();
                }

                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new OracleParameter("logbookRef", OracleDbType.Int64)); command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new OracleParameter("calibrationNumber", OracleDbType.Int16)); command.Parameters[1].Value = count;
                command.Parameters.Add(new OracleParameter("resultType", OracleDbType.Int16)); command.Parameters[2].Value = (int)CalibrationResultType.DataSet;
                command.Parameters.Add(new OracleParameter("calibrationData", OracleDbType.Blob, buffer.Length)); command.Parameters[3].Value = buffer;
                command.Parameters.Add(new OracleParameter("dataIntegrity", OracleDbType.Int16)); command.Parameters[4].Value = wrapper.DataIntegrity;
                // The checksum is taken over the data set block itself, not over the wrapper.
                command.Parameters.Add(new OracleParameter("checksum", OracleDbType.Int32)); command.Parameters[5].Value = Checksum.CalculateChecksum(dataSet);
                command.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Decimal)); command.Parameters[6].Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
            }

            #endregion

            #region StandardAdditions Block

            // Standard additions follow the same pattern, tagged with
            // CalibrationResultType.StandardAddition.
            count = 0;
            foreach (ICalStandardAdditionBlock standardAdditionBlock in calibrationLogbook.StandardAdditions)
            {
                count++;

                byte[] buffer;
                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    formatter.Serialize(memoryStream, standardAdditionBlock);
                    buffer = memoryStream.ToArray();
                }

                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new OracleParameter("logbookRef", OracleDbType.Int64)); command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new OracleParameter("calibrationNumber", OracleDbType.Int16)); command.Parameters[1].Value = count;
                command.Parameters.Add(new OracleParameter("resultType", OracleDbType.Int16)); command.Parameters[2].Value = (int)CalibrationResultType.StandardAddition;
                command.Parameters.Add(new OracleParameter("calibrationData", OracleDbType.Blob, buffer.Length)); command.Parameters[3].Value = buffer;
                command.Parameters.Add(new OracleParameter("dataIntegrity", OracleDbType.Int16)); command.Parameters[4].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new OracleParameter("checksum", OracleDbType.Int32)); command.Parameters[5].Value = Checksum.CalculateChecksum(standardAdditionBlock);
                command.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Decimal)); command.Parameters[6].Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
            }
            #endregion

            #region Samples Block

            // Samples come last, with the Sample result type and their own numbering from 1.
            count = 0;
            foreach (ICalSampleBlock sample in calibrationLogbook.Samples)
            {
                count++;

                byte[] buffer;
                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    formatter.Serialize(memoryStream, sample);
                    buffer = memoryStream.ToArray();
                }

                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new OracleParameter("logbookRef", OracleDbType.Int64)); command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new OracleParameter("calibrationNumber", OracleDbType.Int16)); command.Parameters[1].Value = count;
                command.Parameters.Add(new OracleParameter("resultType", OracleDbType.Int16)); command.Parameters[2].Value = (int)CalibrationResultType.Sample;
                command.Parameters.Add(new OracleParameter("calibrationData", OracleDbType.Blob, buffer.Length)); command.Parameters[3].Value = buffer;
                command.Parameters.Add(new OracleParameter("dataIntegrity", OracleDbType.Int16)); command.Parameters[4].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new OracleParameter("checksum", OracleDbType.Int32)); command.Parameters[5].Value = Checksum.CalculateChecksum(sample);
                command.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Decimal)); command.Parameters[6].Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
            }

            #endregion
        }
        #endregion
    }
}
