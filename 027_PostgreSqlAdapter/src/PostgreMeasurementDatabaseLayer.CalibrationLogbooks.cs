/*
 * Writes the child rows of two calibration logbook kinds into PostgreSQL through one command
 * supplied by the caller, using logbookRef as the id of the master logbook record. Each block
 * collection is walked in turn. Result and reference blocks become rows with one parameter per
 * field. Richer blocks are turned into bytes with BinaryFormatter and stored through a shared
 * insertCalibrationData call, tagged with a CalibrationResultType. Every row carries the wrapper's
 * DataIntegrity value, and the command's connection, transaction and command type stay as the
 * caller set them.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Npgsql;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    /// <summary>
    /// Measurement logbook operations for communication with PostgreSQL database.
    /// </summary>
    internal partial class PostgreMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        #region AnalyzerCalibration

        /// <summary>
        /// Insert a AnalyzerCalibrationLogbook into the database.
        /// </summary>
        /// <param name="analyzerCalibrationLogbook">The analyzerCalibrationLogbook to insert.</param>
        /// <param name="command">The command on which to execute the insert.</param>
        /// <param name="logbookRef">Reference of the master logbook record.</param>
        /// <param name="wrapper">Reference of the LogbookDatabaseWrapper.</param>
        private static void InsertAnalyzerCalibrationLogbook(IAnalyzerCalibrationLogbook analyzerCalibrationLogbook, NpgsqlCommand command, long logbookRef, LogbookDatabaseWrapper wrapper)
        {
            // Running position within the current block collection. It is reset to 0 before each
            // later loop, so numbering restarts at 1 for every collection. With three result
            // blocks, the event rows get numbers 1, 2 and 3, and the first additional info block
            // then gets 1 again.
            int sequenceNumber = 0;
            // An empty collection inserts nothing. A null collection makes foreach throw
            // NullReferenceException before any row of this loop is written.
            foreach (IAnalyzerCalResultBlock analyzerCalResult in analyzerCalibrationLogbook.ResultBlocks)
            {
                sequenceNumber++;
                // The same command object is reused for every row, so both its text and its
                // parameter list are replaced here. Without the Clear, the previous row's
                // parameters would stay at indexes 0 to 8, and the assignments below would
                // overwrite those while the newly added ones stayed empty.
                command.CommandText = "insertCalibrationEvent";
                command.Parameters.Clear();
                // Each parameter is added and then filled through its index, so the index must
                // match the order of the Add calls. Inserting a parameter in the middle shifts
                // every later index.
                command.Parameters.Add(new NpgsqlParameter("logbookRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new NpgsqlParameter("eventNumber", NpgsqlTypes.NpgsqlDbType.Smallint));
                // The int counter is sent as a Smallint, whose range ends at 32767.
                command.Parameters[1].Value = sequenceNumber;
                command.Parameters.Add(new NpgsqlParameter("eventDescription", NpgsqlTypes.NpgsqlDbType.Varchar));
                command.Parameters[2].Value = analyzerCalResult.Description;
                command.Parameters.Add(new NpgsqlParameter("eventResult", NpgsqlTypes.NpgsqlDbType.Integer));
                // The float result goes through DatabaseHelper.FloatToInt because the parameter is
                // typed Integer.
                command.Parameters[3].Value = DatabaseHelper.FloatToInt(analyzerCalResult.Result);
                command.Parameters.Add(new NpgsqlParameter("resultUnit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[4].Value = analyzerCalResult.ResultUnit;
                command.Parameters.Add(new NpgsqlParameter("guiUnit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[5].Value = analyzerCalResult.GuiUnit;
                command.Parameters.Add(new NpgsqlParameter("guiPrecision", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[6].Value = analyzerCalResult.GuiPrecision;
                command.Parameters.Add(new NpgsqlParameter("dataIntegrity", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[7].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                // Event rows take the checksum from the wrapper, the same value for every event of
                // this logbook. The serialized data rows below instead checksum each block on its
                // own.
                command.Parameters[8].Value = wrapper.Checksum;
                // Runs once per block. Exceptions are not caught here, so a failure ends the
                // method after the earlier rows were already sent, and whether those stay depends
                // on the caller's transaction.
                command.ExecuteNonQuery();
            }

            sequenceNumber = 0;
            foreach (IAnalyzerCalAdditionalInfoBlock analyzerCalAdditionalInfoBlock in analyzerCalibrationLogbook.AdditionalBlocks)
            {
                sequenceNumber++;
                // Filled inside the using block below and still needed after the stream is gone.
                byte[] calibrationAdditionalDataBytes;
                // BinaryFormatter writes the whole object graph of the block. The block's runtime
                // type must be serializable, or Serialize throws SerializationException before
                // anything is inserted for that block.
                BinaryFormatter bf = new BinaryFormatter();
                using (MemoryStream ms = new MemoryStream())
                {
                    bf.Serialize(ms, analyzerCalAdditionalInfoBlock);
                    // ToArray copies the written bytes into a new array, which stays usable after
                    // the stream is disposed at the end of the using block.
                    calibrationAdditionalDataBytes = ms.ToArray();
                }

                // Additional info blocks and point blocks share insertCalibrationData and both
                // number from 1. Their rows for the same logbookRef are told apart only by the
                // resultType value.
                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new NpgsqlParameter("logbookRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new NpgsqlParameter("calibrationNumber", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[1].Value = sequenceNumber;
                command.Parameters.Add(new NpgsqlParameter("resultType", NpgsqlTypes.NpgsqlDbType.Smallint));
                // The enum is cast to int and sent in a Smallint parameter.
                command.Parameters[2].Value = (int)CalibrationResultType.AdditionalInfo;
                command.Parameters.Add(new NpgsqlParameter("calibrationData", NpgsqlTypes.NpgsqlDbType.Bytea));
                command.Parameters[3].Value = calibrationAdditionalDataBytes;
                command.Parameters.Add(new NpgsqlParameter("dataIntegrity", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[4].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                // The checksum is calculated from the block object itself rather than taken from
                // the wrapper.
                command.Parameters[5].Value = Checksum.CalculateChecksum(analyzerCalAdditionalInfoBlock);
                command.ExecuteNonQuery();
            }

            sequenceNumber = 0;
            // Point blocks follow the same serialize-then-insert steps as the additional info
            // blocks, tagged with PointData instead.
            foreach (IAnalyzerCalPointBlock analyzerCalPoint in analyzerCalibrationLogbook.PointBlocks)
            {
                sequenceNumber++;
                byte[] analyzerCalPointBytes;
                BinaryFormatter bf = new BinaryFormatter();
                using (MemoryStream ms = new MemoryStream())
                {
                    bf.Serialize(ms, analyzerCalPoint);
                    analyzerCalPointBytes = ms.ToArray();
                }

                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new NpgsqlParameter("logbookRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new NpgsqlParameter("calibrationNumber", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[1].Value = sequenceNumber;
                command.Parameters.Add(new NpgsqlParameter("resultType", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[2].Value = (int)CalibrationResultType.PointData;
                command.Parameters.Add(new NpgsqlParameter("calibrationData", NpgsqlTypes.NpgsqlDbType.Bytea));
                command.Parameters[3].Value = analyzerCalPointBytes;
                command.Parameters.Add(new NpgsqlParameter("dataIntegrity", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[4].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                // As with additional info, each point block gets its own checksum.
                command.Parameters[5].Value = Checksum.CalculateChecksum(analyzerCalPoint);
                command.ExecuteNonQuery();
            }
        }
        #endregion

        #region CalibrationLogbook

        /// <summary>
        /// Insert a CalibrationLogbook into the database.
        /// </summary>
        /// <param name="calibrationLogbook">The calibration logbook to insert.</param>
        /// <param name="command">The command on which to execute the insert.</param>
        /// <param name="logbookRef">Reference of the master logbook record.</param>
        /// <param name="wrapper">Reference of the LogbookDatabaseWrapper.</param>
        private static void InsertCalibrationLogbook(ICalibrationLogbook calibrationLogbook, NpgsqlCommand command, long logbookRef, LogbookDatabaseWrapper wrapper)
        {
            // Five collections are written in this order: events, references, data sets, standard
            // additions and samples, each numbered from 1.
            int sequenceNumber = 0;
            foreach (ICalResultBlock calResult in calibrationLogbook.CalibrationEvents)
            {
                sequenceNumber++;
                // Calibration events reuse the same insertCalibrationEvent call and the same nine
                // parameters as the analyzer result blocks above.
                command.CommandText = "insertCalibrationEvent";
                command.Parameters.Clear();
                command.Parameters.Add(new NpgsqlParameter("logbookRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new NpgsqlParameter("eventNumber", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[1].Value = sequenceNumber;
                command.Parameters.Add(new NpgsqlParameter("eventDescription", NpgsqlTypes.NpgsqlDbType.Varchar));
                command.Parameters[2].Value = calResult.Description;
                command.Parameters.Add(new NpgsqlParameter("eventResult", NpgsqlTypes.NpgsqlDbType.Integer));
                command.Parameters[3].Value = DatabaseHelper.FloatToInt(calResult.Result);
                command.Parameters.Add(new NpgsqlParameter("resultUnit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[4].Value = calResult.ResultUnit;
                command.Parameters.Add(new NpgsqlParameter("guiUnit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[5].Value = calResult.GuiUnit;
                command.Parameters.Add(new NpgsqlParameter("guiPrecision", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[6].Value = calResult.GuiPrecision;
                command.Parameters.Add(new NpgsqlParameter("dataIntegrity", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[7].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                // Event rows here also take the wrapper's checksum instead of a per-block value.
                command.Parameters[8].Value = wrapper.Checksum;
                command.ExecuteNonQuery();
            }

            sequenceNumber = 0;
            // Reference blocks get their own insertCalibrationReference call with 22 parameters at
            // indexes 0 to 21. Any new column must keep its Add call and its index in step.
            foreach (ICalReferenceBlock calReference in calibrationLogbook.References)
            {
                sequenceNumber++;
                command.CommandText = "insertCalibrationReference";
                command.Parameters.Clear();
                command.Parameters.Add(new NpgsqlParameter("logbookRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new NpgsqlParameter("calibrationNumber", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[1].Value = sequenceNumber;
                command.Parameters.Add(new NpgsqlParameter("calibrationValidity", NpgsqlTypes.NpgsqlDbType.Smallint));
                // Validity is sent as a Smallint.
                command.Parameters[2].Value = calReference.Validity;
                command.Parameters.Add(new NpgsqlParameter("nominalValue", NpgsqlTypes.NpgsqlDbType.Integer));
                // Each measured value (nominal, raw, instantaneous, temperature) passes through
                // FloatToInt into an Integer parameter and is followed by its unit, GUI unit and
                // GUI precision as Smallint values.
                command.Parameters[3].Value = DatabaseHelper.FloatToInt(calReference.NominalValue);
                command.Parameters.Add(new NpgsqlParameter("nominalUnit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[4].Value = calReference.NominalUnit;
                command.Parameters.Add(new NpgsqlParameter("nominalGuiUnit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[5].Value = calReference.NominalGuiUnit;
                command.Parameters.Add(new NpgsqlParameter("nominalGuiPrecision", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[6].Value = calReference.NominalGuiPrecision;
                command.Parameters.Add(new NpgsqlParameter("rawValue", NpgsqlTypes.NpgsqlDbType.Integer));
                command.Parameters[7].Value = DatabaseHelper.FloatToInt(calReference.RawValue);
                command.Parameters.Add(new NpgsqlParameter("rawUnit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[8].Value = calReference.RawUnit;
                command.Parameters.Add(new NpgsqlParameter("rawGuiUnit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[9].Value = calReference.RawGuiUnit;
                command.Parameters.Add(new NpgsqlParameter("rawGuiPrecision", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[10].Value = calReference.RawGuiPrecision;
                command.Parameters.Add(new NpgsqlParameter("instantaneousValue", NpgsqlTypes.NpgsqlDbType.Integer));
                command.Parameters[11].Value = DatabaseHelper.FloatToInt(calReference.InstantaneousValue);
                command.Parameters.Add(new NpgsqlParameter("instantaneousUnit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[12].Value = calReference.InstantaneousUnit;
                command.Parameters.Add(new NpgsqlParameter("instantaneousGuiUnit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[13].Value = calReference.InstantaneousGuiUnit;
                command.Parameters.Add(new NpgsqlParameter("instantaneousGuiPrecision", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[14].Value = calReference.InstantaneousGuiPrecision;
                command.Parameters.Add(new NpgsqlParameter("temperature", NpgsqlTypes.NpgsqlDbType.Integer));
                command.Parameters[15].Value = DatabaseHelper.FloatToInt(calReference.Temperature);
                command.Parameters.Add(new NpgsqlParameter("temperatureUnit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[16].Value = calReference.TemperatureUnit;
                command.Parameters.Add(new NpgsqlParameter("temperatureGuiUnit", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[17].Value = calReference.TemperatureGuiUnit;
                command.Parameters.Add(new NpgsqlParameter("temperatureGuiPrecision", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[18].Value = calReference.TemperatureGuiPrecision;
                command.Parameters.Add(new NpgsqlParameter("setupTime", NpgsqlTypes.NpgsqlDbType.Integer));
                // The parameter is named setupTime but is filled from SettingTime, so the
                // database-side name and the property name differ.
                command.Parameters[19].Value = calReference.SettingTime;
                command.Parameters.Add(new NpgsqlParameter("dataIntegrity", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[20].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                // Like the event rows, reference rows use the wrapper's checksum rather than one
                // computed per block.
                command.Parameters[21].Value = wrapper.Checksum;
                command.ExecuteNonQuery();
            }

            sequenceNumber = 0;
            // Data sets, standard additions and samples are each serialized with BinaryFormatter
            // and stored through insertCalibrationData. Each group has its own
            // CalibrationResultType, so rows sharing a number can be told apart.
            foreach (ICalDataSetBlock calDataset in calibrationLogbook.DataSets)
            {
                sequenceNumber++;
                byte[] calibrationDatasetBytes;
                BinaryFormatter bf = new BinaryFormatter();
                using (MemoryStream ms = new MemoryStream())
                {
                    bf.Serialize(ms, calDataset);
                    calibrationDatasetBytes = ms.ToArray();
                }

                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new NpgsqlParameter("logbookRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new NpgsqlParameter("calibrationNumber", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[1].Value = sequenceNumber;
                command.Parameters.Add(new NpgsqlParameter("resultType", NpgsqlTypes.NpgsqlDbType.Smallint));
                // DataSet marks these rows among the insertCalibrationData rows of this logbook.
                command.Parameters[2].Value = (int)CalibrationResultType.DataSet;
                command.Parameters.Add(new NpgsqlParameter("calibrationData", NpgsqlTypes.NpgsqlDbType.Bytea));
                command.Parameters[3].Value = calibrationDatasetBytes;
                command.Parameters.Add(new NpgsqlParameter("dataIntegrity", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[4].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                // The checksum comes from the data set block itself.
                command.Parameters[5].Value = Checksum.CalculateChecksum(calDataset);
                command.ExecuteNonQuery();
            }

            sequenceNumber = 0;
            // Standard additions get their own numbering from 1, distinguished from the data sets
            // only by resultType.
            foreach (ICalStandardAdditionBlock calStandardAddition in calibrationLogbook.StandardAdditions)
            {
                sequenceNumber++;
                byte[] calibrationStandardAdditionBytes;
                BinaryFormatter bf = new BinaryFormatter();
                using (MemoryStream ms = new MemoryStream())
                {
                    bf.Serialize(ms, calStandardAddition);
                    calibrationStandardAdditionBytes = ms.ToArray();
                }

                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new NpgsqlParameter("logbookRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new NpgsqlParameter("calibrationNumber", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[1].Value = sequenceNumber;
                command.Parameters.Add(new NpgsqlParameter("resultType", NpgsqlTypes.NpgsqlDbType.Smallint));
                // StandardAddition is the tag for this group.
                command.Parameters[2].Value = (int)CalibrationResultType.StandardAddition;
                command.Parameters.Add(new NpgsqlParameter("calibrationData", NpgsqlTypes.NpgsqlDbType.Bytea));
                command.Parameters[3].Value = calibrationStandardAdditionBytes;
                command.Parameters.Add(new NpgsqlParameter("dataIntegrity", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[4].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                command.Parameters[5].Value = Checksum.CalculateChecksum(calStandardAddition);
                command.ExecuteNonQuery();
            }

            sequenceNumber = 0;
            // Samples are the last group written. If any earlier insert threw, this loop is never
            // reached.
            foreach (ICalSampleBlock calSample in calibrationLogbook.Samples)
            {
                sequenceNumber++;
                byte[] calibrationSampleBytes;
                BinaryFormatter bf = new BinaryFormatter();
                using (MemoryStream ms = new MemoryStream())
                {
                    bf.Serialize(ms, calSample);
                    calibrationSampleBytes = ms.ToArray();
                }

                command.CommandText = "insertCalibrationData";
                command.Parameters.Clear();
                command.Parameters.Add(new NpgsqlParameter("logbookRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                command.Parameters[0].Value = logbookRef;
                command.Parameters.Add(new NpgsqlParameter("calibrationNumber", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[1].Value = sequenceNumber;
                command.Parameters.Add(new NpgsqlParameter("resultType", NpgsqlTypes.NpgsqlDbType.Smallint));
                // Sample rows are tagged with CalibrationResultType.Sample.
                command.Parameters[2].Value = (int)CalibrationResultType.Sample;
                command.Parameters.Add(new NpgsqlParameter("calibrationData", NpgsqlTypes.NpgsqlDbType.Bytea));
                command.Parameters[3].Value = calibrationSampleBytes;
                command.Parameters.Add(new NpgsqlParameter("dataIntegrity", NpgsqlTypes.NpgsqlDbType.Smallint));
                command.Parameters[4].Value = wrapper.DataIntegrity;
                command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                // Each sample is checksummed on its own, like the other serialized blocks.
                command.Parameters[5].Value = Checksum.CalculateChecksum(calSample);
                command.ExecuteNonQuery();
            }
        }
        #endregion
    }
}
