/*
 * Loads the logbooks of one configuration within a time slot from Oracle. Each logbook is rebuilt
 * from its stored type code and byte array, its stored CRC is checked, and calibration logbooks
 * are then filled with events, references and serialized calibration blocks fetched by further
 * stored procedures. Every query runs on one connection, one read-committed transaction and one
 * command whose text and parameters are swapped before each call. The main result set is loaded
 * fully into a DataSet first, so the command can be reused inside the row loop. Detail rows are
 * gathered in SortedLists keyed by event or calibration number, so they are appended in ascending
 * key order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Oracle.DataAccess.Client;
using Jalvirio.Fdm.Common.Resources;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        #region IMeasurementDatabaseLayer implementation...

        /// <summary>
        /// Returns every logbook read, together with a flag that turns false once any logbook fails
        /// its CRC comparison or already carries ChecksumInvalid; the flag never removes a logbook
        /// from the result.
        /// </summary>
        public DatabaseResultList<ILogbook> GetLogbookEntries(IConfiguration configuration, IPeriod timeslot)
        {
            // Both arguments are checked before any connection is opened, so a null argument
            // throws ArgumentNullException without touching the database.
            if (configuration == null)
                throw new ArgumentNullException("configuration");

            if (timeslot == null)
                throw new ArgumentNullException("timeslot");
            
            IList<ILogbook> logbooks = new List<ILogbook>();

            // Stays true unless at least one row fails the integrity check below; an empty result
            // leaves it true.
            bool valid = true;

            // The connection comes from the factory with the argument true and is disposed at the
            // end of this block, whether the method returns or throws.
            using (DatabaseConnection<OracleConnection> dbConnection = _factory.Create(true))
            {
                try
                {
                    // An OracleException or InvalidOperationException raised here reaches the
                    // outer handlers, which wrap it without a rollback because no transaction
                    // exists yet.
                    OracleConnection conn = dbConnection.Open();

                    // One read-committed transaction covers the main query and every detail query,
                    // and the single command object is shared by all of them.
                    using (OracleTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (OracleCommand cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = trans;
                        try
                        {
                            // Parameters are added in the order configuration id, start time, stop
                            // time, output cursor, and each is addressed by its index right after
                            // being added.
                            cmd.CommandText = "selectLogbook";
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add(new OracleParameter("logbookConfigurationRef", OracleDbType.Decimal));
                            cmd.Parameters[0].Value = configuration.DatabaseId;
                            cmd.Parameters.Add(new OracleParameter("startTime", OracleDbType.TimeStamp));
                            cmd.Parameters[1].Value = timeslot.StartTime;
                            cmd.Parameters.Add(new OracleParameter("stopTime", OracleDbType.TimeStamp));
                            cmd.Parameters[2].Value = timeslot.StopTime;
                            // The ref cursor output parameter is what the adapter reads into the
                            // DataSet's first table.
                            cmd.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                            cmd.Parameters[3].Direction = ParameterDirection.Output;

                            using (DataSet logbookDataset = new DataSet())
                            {
                                // need this statement, because language of stored procedure is in a different namspace (french) decimal separator (',') cannot be translated
                                logbookDataset.Locale = CultureInfo.InvariantCulture;
                                // Fill reads the whole cursor before the loop starts, which is why
                                // cmd can afterwards be repointed at other procedures for each row
                                // without disturbing the rows being iterated.
                                using (OracleDataAdapter logbookAdapter = new OracleDataAdapter(cmd))
                                    logbookAdapter.Fill(logbookDataset);

                                foreach (DataRow r in logbookDataset.Tables[0].Rows)
                                {
                                    // The row's type code selects the concrete logbook built from
                                    // the raw bytes; the casts expect the columns as Int16 and
                                    // byte array, and an InvalidCastException from them is not
                                    // wrapped by the handlers below.
                                    ILogbook logbook = LogbookDatabaseWrapper.CreateLogbookFromByteArray((Int16) r["logbookType"], (Byte[]) r["logbookData"]);
                                    logbook.DatabaseId = Convert.ToInt64(r["id"], CultureInfo.InvariantCulture);
                                    // The logbook is added before the checksum check, so one that
                                    // fails the check is still returned, only flagged.
                                    logbooks.Add(logbook);

                                    //checksum calculation
                                    int crc = LogbookDatabaseWrapper.CalculateChecksum(logbook, (Byte[])r["logbookData"]);

                                    // The checksum is recomputed from the logbook and its raw
                                    // bytes and compared with the stored crc column; a mismatch,
                                    // or a logbook already flagged during creation, adds
                                    // ChecksumInvalid to its integrity flags and clears the
                                    // overall flag.
                                    if (crc != Convert.ToInt32(r["crc"], CultureInfo.InvariantCulture) || logbook.DataIntegrity.IsChecksumInvalid())
                                    {
                                        logbook.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
                                        valid = false;
                                    }

                                    #region Sondenehmer logbook processing...

                                    //Sondenehmer logbook processing

                                    IAnalyzerCalibrationLogbook analyzerCalibrationLogbook = logbook as IAnalyzerCalibrationLogbook; // analyzer calibration logbook only

                                    // Only logbooks implementing the analyzer calibration
                                    // interface have analyzer results and analyzer calibration
                                    // data loaded in this branch.
                                    if (analyzerCalibrationLogbook != null)
                                    {
                                        // Reuses the shared command: Clear removes the previous
                                        // procedure's parameters, while CommandType is still
                                        // StoredProcedure from the first setup.
                                        cmd.CommandText = "selectCalibrationEvent";
                                        cmd.Parameters.Clear();
                                        cmd.Parameters.Add(new OracleParameter("calibrationlogbookRef", OracleDbType.Decimal));
                                        cmd.Parameters[0].Value = logbook.DatabaseId;
                                        cmd.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                                        cmd.Parameters[1].Direction = ParameterDirection.Output;

                                        using (DataSet ds = new DataSet())
                                        {
                                            ds.Locale = CultureInfo.InvariantCulture;
                                            using(OracleDataAdapter analyzerCalResultAdapter = new OracleDataAdapter(cmd))
                                                analyzerCalResultAdapter.Fill(ds);

                                            // Keyed by event number, so results end up in
                                            // ascending event order whatever order the cursor
                                            // returns the rows in.
                                            SortedList<short, AnalyzerCalResultBlock> analyzerCalResultBlocks = new SortedList<short, AnalyzerCalResultBlock>();

                                            foreach (DataRow resultRow in ds.Tables[0].Rows)
                                            {
                                                // A NULL description becomes an empty string;
                                                // numeric columns go through Convert with the
                                                // invariant culture, and Enum.ToObject keeps unit
                                                // codes that are not defined members instead of
                                                // failing.
                                                AnalyzerCalResultBlock analyzerCalResultBlock = new AnalyzerCalResultBlock
                                                {
                                                    Description = resultRow.IsNull("description") ? string.Empty 
                                                    : (string)resultRow["description"],
                                                    Result = DatabaseHelper.IntToFloat(Convert.ToInt32(resultRow["result"], CultureInfo.InvariantCulture)),
                                                    ResultUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultRow["resultUnit"], CultureInfo.InvariantCulture)),
                                                    GuiUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultRow["guiUnit"], CultureInfo.InvariantCulture)),
                                                    GuiPrecision = Convert.ToByte(resultRow["guiPrecision"], CultureInfo.InvariantCulture),
                                                };
                                                short eventNumber = (short) resultRow["eventnumber"];

                                                // When two rows share an event number, only the
                                                // first row read is kept and later ones are dropped;
                                                // rows with event numbers 2, 1, 2 yield blocks for 1
                                                // and then the first 2.
                                                if(!analyzerCalResultBlocks.ContainsKey(eventNumber))
                                                    analyzerCalResultBlocks.Add(eventNumber, analyzerCalResultBlock);
                                            }

                                            // Result blocks are appended to the logbook in
                                            // ascending event number.
                                            foreach (AnalyzerCalResultBlock analyzerCalResultBlock in analyzerCalResultBlocks.Values)
                                                analyzerCalibrationLogbook.ResultBlocks.Add(analyzerCalResultBlock);
                                        }

                                        // The calibration data procedure returns serialized
                                        // blocks, and the resultType column of each row decides
                                        // which block kind its bytes hold.
                                        cmd.CommandText = "selectCalibrationData";
                                        cmd.Parameters.Clear();
                                        cmd.Parameters.Add(new OracleParameter("logbookRef", OracleDbType.Decimal));
                                        cmd.Parameters[0].Value = logbook.DatabaseId;
                                        cmd.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                                        cmd.Parameters[1].Direction = ParameterDirection.Output;

                                        using (DataSet ds = new DataSet())
                                        {
                                            ds.Locale = CultureInfo.InvariantCulture;
                                            using (OracleDataAdapter analyzerCalDataAdapter = new OracleDataAdapter(cmd))
                                                analyzerCalDataAdapter.Fill(ds);

                                            SortedList<short, IAnalyzerCalAdditionalInfoBlock> analyzerCalAdditionalInfoBlocks = new SortedList<short, IAnalyzerCalAdditionalInfoBlock>();
                                            SortedList<short, IAnalyzerCalPointBlock> analyzerCalPointBlocks = new SortedList<short, IAnalyzerCalPointBlock>();

                                            // The binder is a CalibrationDataBinder, a
                                            // SerializationBinder, so type resolution for the
                                            // payloads deserialized below goes through it.
                                            BinaryFormatter bnFormatter = new BinaryFormatter { Binder = new CalibrationDataBinder() };

                                            foreach (DataRow dataRow in ds.Tables[0].Rows)
                                            {
                                                // Only result types 4 and 5 are handled for analyzer
                                                // logbooks; rows with any other type are skipped.
                                                switch ((short) dataRow["resultType"])
                                                {
                                                    case 4: //AnalyzerCalAdditionalInfoBlock 
                                                        using (MemoryStream ms = new MemoryStream((Byte[]) dataRow["calibrationData"]))
                                                        {
                                                            IAnalyzerCalAdditionalInfoBlock analyzerCalAdditionalInfoBlock = (IAnalyzerCalAdditionalInfoBlock)bnFormatter.Deserialize(ms);
                                                            // A repeated calibration number within the same type
                                                            // makes SortedList.Add throw ArgumentException,
                                                            // which is not wrapped by this method's handlers,
                                                            // unlike the event lists, which skip duplicates.
                                                            analyzerCalAdditionalInfoBlocks.Add((short)dataRow["calibrationNumber"], analyzerCalAdditionalInfoBlock);
                                                        }                                                            
                                                        break;

                                                    case 5: //AnalyzerCalPointBlock
                                                        using (MemoryStream ms = new MemoryStream((Byte[])dataRow["calibrationData"]))
                                                        {
                                                            IAnalyzerCalPointBlock analyzerCalPointBlock = (IAnalyzerCalPointBlock)bnFormatter.Deserialize(ms);
                                                            analyzerCalPointBlocks.Add((short)dataRow["calibrationNumber"], analyzerCalPointBlock);
                                                        }                                                            
                                                        break;
                                                }
                                            }

                                            // Additional-info blocks and point blocks go to their
                                            // own collections, each in ascending calibration
                                            // number.
                                            foreach (IAnalyzerCalAdditionalInfoBlock analyzerCalAdditionalInfoBlock in analyzerCalAdditionalInfoBlocks.Values)
                                                analyzerCalibrationLogbook.AdditionalBlocks.Add(analyzerCalAdditionalInfoBlock);

                                            foreach (IAnalyzerCalPointBlock analyzerCalPointBlock in analyzerCalPointBlocks.Values)
                                                analyzerCalibrationLogbook.PointBlocks.Add(analyzerCalPointBlock);
                                        }
                                    }

                                    //Sondenehmer logbook
                                    #endregion

                                    ICalibrationLogbook calibrationLogbook = logbook as ICalibrationLogbook; // other than analyzer calibration logbook

                                    // Calibration logbooks get events, references and three kinds
                                    // of calibration data, loaded one procedure after another
                                    // through the same reused command.
                                    if (calibrationLogbook != null)
                                    {
                                        cmd.CommandText = "selectCalibrationEvent";
                                        cmd.Parameters.Clear();
                                        cmd.Parameters.Add(new OracleParameter("calibrationlogbookRef", OracleDbType.Decimal));
                                        cmd.Parameters[0].Value = logbook.DatabaseId;
                                        cmd.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                                        cmd.Parameters[1].Direction = ParameterDirection.Output;

                                        using (DataSet ds = new DataSet())
                                        {
                                            logbookDataset.Locale = CultureInfo.InvariantCulture;
                                            using (OracleDataAdapter analyzerCalResultAdapter = new OracleDataAdapter(cmd))
                                                analyzerCalResultAdapter.Fill(ds);

                                            // Same event-number keying and first-row-wins rule as
                                            // for analyzer results, but the blocks built are
                                            // CalResultBlock objects added to CalibrationEvents.
                                            SortedList<short, CalResultBlock> analyzerCalResultBlocks = new SortedList<short, CalResultBlock>();

                                            foreach (DataRow resultRow in ds.Tables[0].Rows)
                                            {
                                                CalResultBlock analyzerCalResultBlock = new CalResultBlock
                                                {
                                                    Description = resultRow.IsNull("description") ? string.Empty
                                                    : (string)resultRow["description"],
                                                    Result = DatabaseHelper.IntToFloat(Convert.ToInt32(resultRow["result"], CultureInfo.InvariantCulture)),
                                                    ResultUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultRow["resultUnit"], CultureInfo.InvariantCulture)),
                                                    GuiUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultRow["guiUnit"], CultureInfo.InvariantCulture)),
                                                    GuiPrecision = Convert.ToByte(resultRow["guiPrecision"], CultureInfo.InvariantCulture),
                                                };
                                                short eventNumber = (short)resultRow["eventnumber"];

                                                if (!analyzerCalResultBlocks.ContainsKey(eventNumber))
                                                    analyzerCalResultBlocks.Add(eventNumber, analyzerCalResultBlock);
                                            }

                                            foreach (CalResultBlock analyzerCalResultBlock in analyzerCalResultBlocks.Values)
                                                calibrationLogbook.CalibrationEvents.Add(analyzerCalResultBlock);
                                        }

                                        // References come from their own procedure, bound to the
                                        // same logbook id as the events.
                                        cmd.CommandText = "selectCalibrationReference";
                                        cmd.Parameters.Clear();
                                        cmd.Parameters.Add(new OracleParameter("calibrationlogbookRef", OracleDbType.Decimal));
                                        cmd.Parameters[0].Value = logbook.DatabaseId;
                                        cmd.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                                        cmd.Parameters[1].Direction = ParameterDirection.Output;

                                        using (DataSet ds = new DataSet())
                                        {
                                            ds.Locale = CultureInfo.InvariantCulture;
                                            using(OracleDataAdapter analyzerCalResultAdapter = new OracleDataAdapter(cmd))
                                                analyzerCalResultAdapter.Fill(ds);

                                            SortedList<short, CalReferenceBlock> calibrationReferenceBlocks = new SortedList<short, CalReferenceBlock>();

                                            foreach (DataRow resultRow in ds.Tables[0].Rows)
                                            {
                                                // Each reference row carries nominal, raw,
                                                // instantaneous and temperature values, each an int
                                                // column converted to a float together with its
                                                // unit, display unit and display precision; the
                                                // setup time column becomes SettingTime.
                                                CalReferenceBlock calibrationReferenceBlock = new CalReferenceBlock
                                                {
                                                    Validity = (Validities)Enum.ToObject(typeof(Validities), Convert.ToInt32(resultRow["validity"], CultureInfo.InvariantCulture)),
                                                    NominalValue = DatabaseHelper.IntToFloat(Convert.ToInt32(resultRow["nominalValue"], CultureInfo.InvariantCulture)),
                                                    NominalUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultRow["nominalUnit"], CultureInfo.InvariantCulture)),
                                                    NominalGuiUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultRow["nominalGuiUnit"], CultureInfo.InvariantCulture)),
                                                    NominalGuiPrecision = Convert.ToByte(resultRow["nominalGuiPrecision"], CultureInfo.InvariantCulture),
                                                    RawValue = DatabaseHelper.IntToFloat(Convert.ToInt32(resultRow["rawValue"], CultureInfo.InvariantCulture)),
                                                    RawUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultRow["rawUnit"], CultureInfo.InvariantCulture)),
                                                    RawGuiUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultRow["rawGuiUnit"], CultureInfo.InvariantCulture)),
                                                    RawGuiPrecision = Convert.ToByte(resultRow["rawGuiPrecision"], CultureInfo.InvariantCulture),
                                                    InstantaneousValue = DatabaseHelper.IntToFloat(Convert.ToInt32(resultRow["instantaneousValue"], CultureInfo.InvariantCulture)),
                                                    InstantaneousUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultRow["instantaneousUnit"], CultureInfo.InvariantCulture)),
                                                    InstantaneousGuiUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultRow["instantaneousGuiUnit"], CultureInfo.InvariantCulture)),
                                                    InstantaneousGuiPrecision = Convert.ToByte(resultRow["instantaneousGuiPrecision"], CultureInfo.InvariantCulture),
                                                    Temperature = DatabaseHelper.IntToFloat(Convert.ToInt32(resultRow["temperature"], CultureInfo.InvariantCulture)),
                                                    TemperatureUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultRow["temperatureUnit"], CultureInfo.InvariantCulture)),
                                                    TemperatureGuiUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultRow["temperatureGuiUnit"], CultureInfo.InvariantCulture)),
                                                    TemperatureGuiPrecision = Convert.ToByte(resultRow["temperatureGuiPrecision"], CultureInfo.InvariantCulture),
                                                    SettingTime = Convert.ToUInt16(resultRow["setupTime"], CultureInfo.InvariantCulture)
                                                };

                                                // Unlike the event lists, a repeated event number
                                                // here makes SortedList.Add throw ArgumentException
                                                // instead of being skipped.
                                                calibrationReferenceBlocks.Add((Int16)resultRow["eventnumber"], calibrationReferenceBlock);
                                            }

                                            // References are appended in ascending event number.
                                            foreach (CalReferenceBlock calibrationReferenceBlock in calibrationReferenceBlocks.Values)
                                                calibrationLogbook.References.Add(calibrationReferenceBlock);
                                        }

                                        cmd.CommandText = "selectCalibrationData";
                                        cmd.Parameters.Clear();
                                        cmd.Parameters.Add(new OracleParameter("logbookRef", OracleDbType.Decimal));
                                        cmd.Parameters[0].Value = logbook.DatabaseId;
                                        cmd.Parameters.Add(new OracleParameter("outCursor", OracleDbType.RefCursor));
                                        cmd.Parameters[1].Direction = ParameterDirection.Output;

                                        using (DataSet ds = new DataSet())
                                        {
                                            ds.Locale = CultureInfo.InvariantCulture;
                                            using (OracleDataAdapter analyzerCalDataAdapter = new OracleDataAdapter(cmd))
                                                analyzerCalDataAdapter.Fill(ds);

                                            SortedList<short, ICalDataSetBlock> calibrationDataSetBlocks = new SortedList<short, ICalDataSetBlock>();
                                            SortedList<short, ICalStandardAdditionBlock> calibrationStandardAdditionBlocks = new SortedList<short, ICalStandardAdditionBlock>();
                                            SortedList<short, ICalSampleBlock> calibrationSampleBlocks = new SortedList<short, ICalSampleBlock>();

                                            BinaryFormatter bnFormatter = new BinaryFormatter { Binder = new CalibrationDataBinder() };

                                            foreach (DataRow dataRow in ds.Tables[0].Rows)
                                            {
                                                // Result types 1, 2 and 3 map to data set, standard
                                                // addition and sample blocks; any other type,
                                                // including the analyzer types 4 and 5, is ignored
                                                // for this logbook.
                                                switch ((short) dataRow["resultType"])
                                                {
                                                    case 1: //CalDataSetBlock
                                                        using (MemoryStream ms = new MemoryStream((Byte[]) dataRow["calibrationData"]))
                                                        {
                                                            ICalDataSetBlock calDataSetBlock = (ICalDataSetBlock) bnFormatter.Deserialize(ms);
                                                            // As in the analyzer branch, a repeated calibration
                                                            // number within one type throws ArgumentException
                                                            // from SortedList.Add, and it propagates without
                                                            // being wrapped.
                                                            calibrationDataSetBlocks.Add((Int16) dataRow["calibrationNumber"], calDataSetBlock);
                                                        }
                                                        break;

                                                    case 2: //CalStandardAdditionBlock
                                                        using (MemoryStream ms = new MemoryStream((Byte[]) dataRow["calibrationData"]))
                                                        {
                                                            ICalStandardAdditionBlock calStandardAdditionBlock = (ICalStandardAdditionBlock) bnFormatter.Deserialize(ms);
                                                            calibrationStandardAdditionBlocks.Add((Int16) dataRow["calibrationNumber"], calStandardAdditionBlock);
                                                        }
                                                        break;

                                                    case 3: //CalSampleBlock
                                                        using (MemoryStream ms = new MemoryStream((Byte[]) dataRow["calibrationData"]))
                                                        {
                                                            ICalSampleBlock calSampleBlock = (ICalSampleBlock) bnFormatter.Deserialize(ms);
                                                            calibrationSampleBlocks.Add((Int16) dataRow["calibrationNumber"], calSampleBlock);
                                                        }
                                                        break;
                                                }
                                            }

                                            // Each block kind is appended to its own collection in
                                            // ascending calibration number.
                                            foreach (ICalDataSetBlock calibrationDataSetBlock in calibrationDataSetBlocks.Values)
                                                calibrationLogbook.DataSets.Add(calibrationDataSetBlock);

                                            foreach (ICalStandardAdditionBlock calibrationStandardAdditionBlock in calibrationStandardAdditionBlocks.Values)
                                                calibrationLogbook.StandardAdditions.Add(calibrationStandardAdditionBlock);

                                            foreach (ICalSampleBlock calibrationSampleBlock in calibrationSampleBlocks.Values)
                                                calibrationLogbook.Samples.Add(calibrationSampleBlock);
                                        }
                                    }                                    
                                }
                            }

                            // Commit is reached only after every logbook and all of its detail
                            // rows have been loaded.
                            trans.Commit();

                            return new DatabaseResultList<ILogbook>(logbooks, valid);
                        }
                        catch (OracleException ex)
                        {
                            // An Oracle error in any query rolls the transaction back before being
                            // wrapped, so the caller sees a DatabaseException carrying the
                            // original exception.
                            trans.Rollback();
                            // Rethrow the exeption with database specific exception and let the upper layer handling the exception.
                            throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                        }
                    }
                }
                catch (OracleException ex)
                {
                    // Rethrow the exeption with database specific exception and let the upper layer handling the exception.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // Rethrow the exeption with database specific exception and let the upper layer handling the exception.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        #endregion
    }
}
