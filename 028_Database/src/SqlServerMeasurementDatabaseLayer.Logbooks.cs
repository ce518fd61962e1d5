/*
 * Reads logbook entries together with their calibration details, and estimates the stored size of
 * a device's events. GetLogbookEntries works inside one read-committed transaction. It fetches the
 * logbook rows for a configuration and time slot, rebuilds each entry from its stored type and
 * bytes, and checks it against the stored crc. For calibration-type entries it then runs further
 * stored procedures on the same command to fill the result, reference and data blocks. Child rows
 * are ordered by their number column before being appended, and serialized blocks are read back
 * through a BinaryFormatter that uses CalibrationDataBinder. GetEventSize adds up an event count
 * for each configuration and scales the sum by a fixed factor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using AutoRanging;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    internal partial class SqlServerMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Returns every logbook row the procedure yields, with its details attached, plus a flag
        /// that is false when any entry fails its checksum.
        /// </summary>
        public DatabaseResultList<ILogbook> GetLogbookEntries(IConfiguration configuration, IPeriod timeslot)
        {
            // Both argument checks run before a connection is opened.
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (timeslot == null)
            {
                throw new ArgumentNullException("timeslot");
            }

            // Entries are collected in this list. The flag starts true and turns false on the
            // first failed checksum; later failures only flag their own entries.
            IList<ILogbook> logbooks = new List<ILogbook>();
            bool result = true;

            using (var connection = _factory.Create(true))
            {
                try
                {
                    SqlConnection sqlConnection = connection.Open();
                    // Read committed is used because everything here only reads. All detail
                    // queries below share this transaction and the single command created next.
                    using (SqlTransaction sqlTransaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (SqlCommand command = sqlConnection.CreateCommand())
                        {
                            command.Transaction = sqlTransaction;

                            try 
                            {
                                //Logbook
                                command.CommandText = "selectLogbook";
                                // The command type is set once, so every later procedure on this
                                // command also runs as a stored procedure; only the name and the
                                // parameters change.
                                command.CommandType = CommandType.StoredProcedure;
                                command.Parameters.Clear();
                                // Parameter names are given without the @ prefix, which SqlClient
                                // accepts for stored-procedure parameters.
                                command.Parameters.Add(new SqlParameter("configurationRef", SqlDbType.BigInt));
                                command.Parameters[0].Value = configuration.DatabaseId;
                                command.Parameters.Add(new SqlParameter("startTime", SqlDbType.DateTime));
                                command.Parameters[1].Value = timeslot.StartTime;
                                command.Parameters.Add(new SqlParameter("stopTime", SqlDbType.DateTime));
                                command.Parameters[2].Value = timeslot.StopTime;

                                using (var logbookSet = new DataSet())
                                {
                                    logbookSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                                    using (var logbookAdapter = new SqlDataAdapter(command))
                                    {
                                        // The whole logbook list is loaded into memory before the
                                        // loop. This frees the command, so the loop can reuse it
                                        // for the detail queries.
                                        logbookAdapter.Fill(logbookSet);
                                    }
                                    // Tables[0] is read without checking the table count, so the
                                    // procedure must return at least one result set.
                                    foreach (DataRow logbookRow in logbookSet.Tables[0].Rows)
                                    {
                                        // The stored logbook type decides which logbook class
                                        // CreateLogbookFromByteArray builds from the bytes; the
                                        // database id is assigned after construction.
                                        ILogbook logbook = LogbookDatabaseWrapper.CreateLogbookFromByteArray((short)logbookRow["logbookType"], (byte[])logbookRow["logbookData"]);
                                        logbook.DatabaseId = (long)logbookRow["id"];
                                        // The entry is added before its checksum check and before
                                        // its details load, so an entry that fails the check is
                                        // still returned, marked invalid.
                                        logbooks.Add(logbook);

                                        // The checksum is computed from the rebuilt object
                                        // together with its raw bytes and compared with crc. An
                                        // entry whose stored integrity is already marked invalid
                                        // also counts as failed.
                                        int calculatedChecksum = LogbookDatabaseWrapper.CalculateChecksum(logbook, (byte[])logbookRow["logbookData"]);
                                        if (calculatedChecksum != (int)logbookRow["crc"] || logbook.DataIntegrity.IsChecksumInvalid())
                                        {
                                            logbook.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                            result = false;
                                        }

                                        //Analyzer Calibration Logbook
                                        var analyzerLogbook = logbook as IAnalyzerCalibrationLogbook;
                                        if (analyzerLogbook != null)
                                        {
                                            //ResultBlocks
                                            command.CommandText = "selectCalibrationEvent";
                                            // Clearing removes the previous query's parameters;
                                            // each detail procedure takes only logbookRef.
                                            command.Parameters.Clear();
                                            command.Parameters.Add(new SqlParameter("logbookRef", SqlDbType.BigInt));
                                            command.Parameters[0].Value = logbook.DatabaseId;
                                            using (var resultBlocksSet = new DataSet())
                                            {
                                                resultBlocksSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                                                using (var resultBlocksAdapter = new SqlDataAdapter(command))
                                                {
                                                    resultBlocksAdapter.Fill(resultBlocksSet);
                                                }
                                                // Keying by the number column returns blocks in
                                                // ascending number order, whatever order the rows
                                                // arrive in; for example, rows numbered 3, 1 and 2
                                                // are appended as 1, 2 and 3. A repeated number
                                                // makes Add throw ArgumentException.
                                                var resultBlocksList = new SortedList<short, AnalyzerCalResultBlock>();
                                                foreach (DataRow calResultBlockRow in resultBlocksSet.Tables[0].Rows)
                                                {
                                                    var resultBlock = new AnalyzerCalResultBlock
                                                    {
                                                        Description = (string)calResultBlockRow["description"],
                                                        Result = Convert.ToSingle(calResultBlockRow["result"], System.Globalization.CultureInfo.InvariantCulture),
                                                        ResultUnit = (UnitId)Enum.ToObject(typeof(UnitId), Convert.ToInt32(calResultBlockRow["resultUnit"], System.Globalization.CultureInfo.InvariantCulture)),
                                                        GuiUnit = (UnitId)Enum.ToObject(typeof(UnitId), Convert.ToInt32(calResultBlockRow["guiUnit"], System.Globalization.CultureInfo.InvariantCulture)),
                                                        GuiPrecision = Convert.ToByte(calResultBlockRow["guiPrecision"], System.Globalization.CultureInfo.InvariantCulture)
                                                    };
                                                    // The (short) cast requires number to be a smallint
                                                    // column.
                                                    resultBlocksList.Add((short)calResultBlockRow["number"], resultBlock);
                                                }
                                                // Blocks are appended to the logbook's existing
                                                // collection, which is not cleared first.
                                                foreach (AnalyzerCalResultBlock resultBlock in resultBlocksList.Values)
                                                {
                                                    analyzerLogbook.ResultBlocks.Add(resultBlock);
                                                }
                                            }

                                            //AdditionalBlocks and PointBlocks
                                            command.CommandText = "selectCalibrationData";
                                            // The same command now runs selectCalibrationData,
                                            // whose rows carry the analyzer's additional-info and
                                            // point blocks as serialized bytes.
                                            command.Parameters.Clear();
                                            command.Parameters.Add(new SqlParameter("logbookRef", SqlDbType.BigInt));
                                            command.Parameters[0].Value = logbook.DatabaseId;
                                            using (var additionalBlockSet = new DataSet ())
                                            {
                                                additionalBlockSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                                                using (var additionalBlockAdapter = new SqlDataAdapter(command))
                                                {
                                                    additionalBlockAdapter.Fill(additionalBlockSet);
                                                }
                                                var additionalInfoList = new SortedList<short, IAnalyzerCalAdditionalInfoBlock>();
                                                var pointBlockList = new SortedList<short, IAnalyzerCalPointBlock>();
                                                // One formatter serves every row of this logbook;
                                                // its binder decides which types the serialized
                                                // bytes are mapped to.
                                                var deserializer = new BinaryFormatter { Binder = new CalibrationDataBinder() };
                                                foreach (DataRow calDataRow in additionalBlockSet.Tables[0].Rows)
                                                {
                                                    // resultType chooses the target list; any value
                                                    // other than 4 or 5 is skipped in this branch.
                                                    switch ((short)calDataRow["resultType"])
                                                    {
                                                        case 4: //AdditionalInfoBlock
                                                            IAnalyzerCalAdditionalInfoBlock additionalBlock;
                                                            using (var calibrationData = new MemoryStream((byte[])calDataRow["calibrationData"]))
                                                            {
                                                                // The deserialized object must implement the
                                                                // expected interface, otherwise the cast throws
                                                                // InvalidCastException.
                                                                additionalBlock = (IAnalyzerCalAdditionalInfoBlock) deserializer.Deserialize(calibrationData);
                                                                additionalInfoList.Add((short) calDataRow["number"], additionalBlock);
                                                            }
                                                            break;
                                                        case 5: //PointBlock
                                                            IAnalyzerCalPointBlock pointBlock;
                                                            using (var calibrationData = new MemoryStream((byte[])calDataRow["calibrationData"]))
                                                            {
                                                                pointBlock = (IAnalyzerCalPointBlock)deserializer.Deserialize(calibrationData);
                                                                pointBlockList.Add((short) calDataRow["number"], pointBlock);
                                                            }
                                                            break;
                                                    }
                                                }
                                                // Additional blocks and point blocks are kept in
                                                // separate sorted lists, so each kind is ordered by
                                                // its own numbers.
                                                foreach (IAnalyzerCalAdditionalInfoBlock additionalInfoBlock in additionalInfoList.Values)
                                                {
                                                    analyzerLogbook.AdditionalBlocks.Add(additionalInfoBlock);
                                                }
                                                foreach (IAnalyzerCalPointBlock pointBlock in pointBlockList.Values)
                                                {
                                                    analyzerLogbook.PointBlocks.Add(pointBlock);
                                                }
                                            }
                                        }


                                        //General Calibraion Logbook
                                        var calibrationLogbook = logbook as ICalibrationLogbook;
                                        // This check is independent of the analyzer branch. An
                                        // entry implementing both interfaces therefore gets both
                                        // sets of details, and selectCalibrationEvent and
                                        // selectCalibrationData each run twice for it.
                                        if (calibrationLogbook != null)
                                        {
                                            //CalResultBlocks
                                            command.CommandText = "selectCalibrationEvent";
                                            // The parameter is rebuilt because the previous
                                            // procedure call may have left its own parameters on
                                            // the command.
                                            command.Parameters.Clear();
                                            command.Parameters.Add(new SqlParameter("logbookRef", SqlDbType.BigInt));
                                            command.Parameters[0].Value = logbook.DatabaseId;
                                            using (var calResultBlocksSet = new DataSet())
                                            {
                                                calResultBlocksSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                                                using (var calResultBlocksAdapter = new SqlDataAdapter(command))
                                                {
                                                    calResultBlocksAdapter.Fill(calResultBlocksSet);
                                                }
                                                // Calibration events follow the same ordering by
                                                // number as the analyzer result blocks.
                                                var calResultBlocksList = new SortedList<short, CalResultBlock>();
                                                foreach (DataRow calResultBlockRow in calResultBlocksSet.Tables[0].Rows)
                                                {
                                                    var calResultBlock = new CalResultBlock
                                                    {
                                                        Description = (string)calResultBlockRow["description"],
                                                        Result = Convert.ToSingle(calResultBlockRow["result"], System.Globalization.CultureInfo.InvariantCulture),
                                                        ResultUnit = (UnitId)Enum.ToObject(typeof(UnitId), Convert.ToInt32(calResultBlockRow["resultUnit"], System.Globalization.CultureInfo.InvariantCulture)),
                                                        GuiUnit = (UnitId)Enum.ToObject(typeof(UnitId), Convert.ToInt32(calResultBlockRow["guiUnit"], System.Globalization.CultureInfo.InvariantCulture)),
                                                        GuiPrecision = Convert.ToByte(calResultBlockRow["guiPrecision"], System.Globalization.CultureInfo.InvariantCulture)
                                                    };
                                                    calResultBlocksList.Add((short) calResultBlockRow["number"], calResultBlock);
                                                }
                                                foreach (CalResultBlock calResultBlock in calResultBlocksList.Values)
                                                {
                                                    calibrationLogbook.CalibrationEvents.Add(calResultBlock);
                                                }
                                            }

                                            //CalReferenceBlocks
                                            command.CommandText = "selectCalibrationReference";
                                            // References come from their own procedure. Each row
                                            // becomes a CalReferenceBlock with value, unit,
                                            // display unit and precision for the nominal, raw,
                                            // instantaneous and temperature readings.
                                            command.Parameters.Clear();
                                            command.Parameters.Add(new SqlParameter("logbookRef", SqlDbType.BigInt));
                                            command.Parameters[0].Value = logbook.DatabaseId;
                                            using (var calReferenceSet = new DataSet())
                                            {
                                                calReferenceSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                                                using (var calReferenceAdapter = new SqlDataAdapter(command))
                                                {
                                                    calReferenceAdapter.Fill(calReferenceSet);
                                                }
                                                var calReferenceList = new SortedList<short, CalReferenceBlock>();
                                                foreach (DataRow calReferenceRow in calReferenceSet.Tables[0].Rows)
                                                {
                                                    // Units are read through Convert.ToInt32 and then
                                                    // turned into UnitId, so any integer column type
                                                    // works. Precisions are narrowed to bytes, where a
                                                    // value outside 0..255 throws OverflowException, and
                                                    // setupTime becomes a UInt16 SettingTime.
                                                    var calReferenceBlock = new CalReferenceBlock
                                                                                {
                                                                                    Validity = (Validities) Enum.ToObject(typeof (Validities), Convert.ToInt32(calReferenceRow["validity"], System.Globalization.CultureInfo.InvariantCulture)),
                                                                                    NominalValue = Convert.ToSingle(calReferenceRow["nominalValue"], System.Globalization.CultureInfo.InvariantCulture),
                                                                                    NominalUnit = (UnitId) Enum.ToObject(typeof (UnitId), Convert.ToInt32(calReferenceRow["nominalUnit"], System.Globalization.CultureInfo.InvariantCulture)),
                                                                                    NominalGuiUnit = (UnitId) Enum.ToObject(typeof (UnitId), Convert.ToInt32(calReferenceRow["nominalGuiUnit"], System.Globalization.CultureInfo.InvariantCulture)),
                                                                                    NominalGuiPrecision = Convert.ToByte(calReferenceRow["nominalGuiPrecision"], System.Globalization.CultureInfo.InvariantCulture),
                                                                                    RawValue = Convert.ToSingle(calReferenceRow["rawValue"], System.Globalization.CultureInfo.InvariantCulture),
                                                                                    RawUnit = (UnitId) Enum.ToObject(typeof (UnitId), Convert.ToInt32(calReferenceRow["rawUnit"], System.Globalization.CultureInfo.InvariantCulture)),
                                                                                    RawGuiUnit = (UnitId) Enum.ToObject(typeof (UnitId), Convert.ToInt32(calReferenceRow["rawGuiUnit"], System.Globalization.CultureInfo.InvariantCulture)),
                                                                                    RawGuiPrecision = Convert.ToByte(calReferenceRow["rawGuiPrecision"], System.Globalization.CultureInfo.InvariantCulture),
                                                                                    InstantaneousValue = Convert.ToSingle(calReferenceRow["instantaneousValue"], System.Globalization.CultureInfo.InvariantCulture),
                                                                                    InstantaneousUnit = (UnitId) Enum.ToObject(typeof (UnitId), Convert.ToInt32(calReferenceRow["instantaneousUnit"], System.Globalization.CultureInfo.InvariantCulture)),
                                                                                    InstantaneousGuiUnit = (UnitId) Enum.ToObject(typeof (UnitId), Convert.ToInt32(calReferenceRow["instantaneousGuiUnit"], System.Globalization.CultureInfo.InvariantCulture)),
                                                                                    InstantaneousGuiPrecision = Convert.ToByte(calReferenceRow["instantaneousGuiPrecision"], System.Globalization.CultureInfo.InvariantCulture),
                                                                                    Temperature = Convert.ToSingle(calReferenceRow["temperature"], System.Globalization.CultureInfo.InvariantCulture),
                                                                                    TemperatureUnit = (UnitId) Enum.ToObject(typeof (UnitId), Convert.ToInt32(calReferenceRow["temperatureUnit"], System.Globalization.CultureInfo.InvariantCulture)),
                                                                                    TemperatureGuiUnit = (UnitId) Enum.ToObject(typeof (UnitId), Convert.ToInt32(calReferenceRow["temperatureGuiUnit"], System.Globalization.CultureInfo.InvariantCulture)),
                                                                                    TemperatureGuiPrecision = Convert.ToByte(calReferenceRow["temperatureGuiPrecision"], System.Globalization.CultureInfo.InvariantCulture),
                                                                                    SettingTime = Convert.ToUInt16(calReferenceRow["setupTime"], System.Globalization.CultureInfo.InvariantCulture)
                                                                                };
                                                    // The reference number is the sort key, so
                                                    // references come out in ascending order and a
                                                    // duplicate number throws.
                                                    calReferenceList.Add((short)calReferenceRow["number"], calReferenceBlock);
                                                }
                                                foreach (CalReferenceBlock calReferenceBlock in calReferenceList.Values)
                                                {
                                                    calibrationLogbook.References.Add(calReferenceBlock);
                                                }
                                            }

                                            //Data blocks
                                            command.CommandText = "selectCalibrationData";
                                            // selectCalibrationData is queried again, this time to
                                            // fill the general logbook's data-set,
                                            // standard-addition and sample blocks.
                                            command.Parameters.Clear();
                                            command.Parameters.Add(new SqlParameter("logbookRef", SqlDbType.BigInt));
                                            command.Parameters[0].Value = logbook.DatabaseId;
                                            using (var calDataSet = new DataSet ())
                                            {
                                                calDataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
                                                using (var calDataAdapter = new SqlDataAdapter(command))
                                                {
                                                    calDataAdapter.Fill(calDataSet);
                                                }
                                                var calDataSetList = new SortedList<short, ICalDataSetBlock>();
                                                var calStandardAdditionList = new SortedList<short, ICalStandardAdditionBlock>();
                                                var calSampleList = new SortedList<short, ICalSampleBlock>();
                                                // This branch uses the same binder as the analyzer
                                                // branch, with a new formatter for this logbook.
                                                var deserializer = new BinaryFormatter { Binder = new CalibrationDataBinder() };

                                                foreach (DataRow calDataRow in calDataSet.Tables[0].Rows)
                                                {
                                                    // Values 1, 2 and 3 map to the three lists below;
                                                    // any other resultType, including the analyzer's 4
                                                    // and 5, is skipped here.
                                                    switch ((short)calDataRow["resultType"])
                                                    {
                                                        case 1: //DataSet
                                                            ICalDataSetBlock calDataSet1;
                                                            using (var calibrationData = new MemoryStream((byte[])calDataRow["calibrationData"]))
                                                            {
                                                                calDataSet1 = (ICalDataSetBlock)deserializer.Deserialize(calibrationData);
                                                                calDataSetList.Add((short)calDataRow["number"], calDataSet1);
                                                            }
                                                            break;
                                                        case 2: //StandardAddition
                                                            ICalStandardAdditionBlock calStandardAddition;
                                                            using (var calibrationData = new MemoryStream((byte[])calDataRow["calibrationData"]))
                                                            {
                                                                calStandardAddition = (ICalStandardAdditionBlock)deserializer.Deserialize(calibrationData);
                                                                calStandardAdditionList.Add((short)calDataRow["number"], calStandardAddition);
                                                            }
                                                            break;
                                                        case 3: //Sample
                                                            ICalSampleBlock calSample;
                                                            using (var calibrationData = new MemoryStream((byte[])calDataRow["calibrationData"]))
                                                            {
                                                                calSample = (ICalSampleBlock)deserializer.Deserialize(calibrationData);
                                                                calSampleList.Add((short)calDataRow["number"], calSample);
                                                            }
                                                            break;
                                                    }
                                                }
                                                // Each kind is appended in its own number order to
                                                // its own collection on the logbook.
                                                foreach (ICalDataSetBlock calDataSetBlock in calDataSetList.Values)
                                                {
                                                    calibrationLogbook.DataSets.Add(calDataSetBlock);
                                                }
                                                foreach (ICalStandardAdditionBlock standardAdditionBlock in calStandardAdditionList.Values)
                                                {
                                                    calibrationLogbook.StandardAdditions.Add(standardAdditionBlock);
                                                }
                                                foreach (ICalSampleBlock sampleBlock in calSampleList.Values)
                                                {
                                                    calibrationLogbook.Samples.Add(sampleBlock);
                                                }
                                            }
                                        }
                                    }

                                    // The commit follows all entries and their details. Everything
                                    // above only reads, so the commit just ends the transaction.
                                    sqlTransaction.Commit();
                                }
                                // The returned list holds plain logbook objects, so it is still
                                // usable after the DataSets are disposed.
                                return new DatabaseResultList<ILogbook>(logbooks, result);
                            }
                            catch (SqlException exception)
                            {
                                // Only SqlExceptions lead to this explicit rollback. Other
                                // failures, such as deserialization errors or duplicate numbers,
                                // leave the using block, whose disposal rolls the transaction
                                // back, and they pass out unwrapped.
                                sqlTransaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
                catch (SqlException exception)
                {
                    // SQL errors from opening the connection or beginning the transaction are
                    // wrapped here.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
                catch (InvalidOperationException exception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
            }
        }

        /// <summary>
        /// Adds up, over every configuration of the device, the event count the procedure reports
        /// and scales the sum by a fixed factor.
        /// </summary>
        public long GetEventSize(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            using (var connection = _factory.Create(true))
            {
                try
                {
                    SqlConnection sqlConnection = connection.Open();

                    using (SqlTransaction sqlTransaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (SqlCommand command = sqlConnection.CreateCommand())
                        {
                            command.Transaction = sqlTransaction;
                            // The command type and procedure name are set once; each configuration
                            // only replaces the parameters.
                            command.CommandType = CommandType.StoredProcedure;

                            try
                            {
                                command.CommandText = "getConfigurationEventSize";
                                // The total starts at zero, so a device with no configurations
                                // returns 0.
                                long eventCount = 0;

                                foreach (IConfiguration configuration in device.Configurations)
                                {
                                    command.Parameters.Clear();

                                    // The input parameter is added first and the output second, so
                                    // the output is always at index 1 when it is read below.
                                    command.Parameters.AddWithValue("@configruationId", configuration.DatabaseId);

                                    command.Parameters.Add(new SqlParameter("eventCount", SqlDbType.BigInt));
                                    command.Parameters[1].Direction = ParameterDirection.Output;
                                    
                                    command.ExecuteNonQuery();

                                    // The output is unboxed directly as long, so the procedure
                                    // must return it as bigint.
                                    eventCount += (long) command.Parameters[1].Value;
                                }

                                sqlTransaction.Commit();
                                // The summed count is multiplied by the fixed factor 113; for
                                // example, counts of 10 and 5 give 15 × 113 = 1695.
                                return eventCount * 113L;
                            }

                            catch (SqlException exception)
                            {
                                sqlTransaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                            catch (DatabaseException exception)
                            {
                                // A DatabaseException raised inside the loop is rolled back and
                                // wrapped once more under the same message.
                                sqlTransaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                            }
                        }
                    }
                }
                catch (SqlException exception)
                {
                    // SQL errors from opening the connection or beginning the transaction are
                    // wrapped here.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
                catch(InvalidOperationException exception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, exception);
                }
            }
        }
    }
}
