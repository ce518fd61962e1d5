/*
 * Reads the logbook entries for one configuration and time slot from PostgreSQL and rebuilds them
 * as logbook objects, flagging any entry whose stored checksum does not match. All reads share one
 * read-committed transaction and one command object. That command is first aimed at the
 * selectLogbook stored procedure and then repointed, inside the row loop, at the child queries for
 * each logbook. Each row becomes a logbook built from its type code and byte payload.
 * Calibration-type logbooks are then filled with result, reference and serialized data blocks,
 * each group ordered by its "number" column. The combined integrity flag travels back in the
 * result list, and database errors are rewrapped as DatabaseException. Storing device events is
 * forwarded to a helper together with this layer's connection factory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Npgsql;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
	internal partial class PostgreMeasurementDatabaseLayer : IMeasurementDatabaseLayer
	{
		/// <summary>
		/// Returns the logbooks that the selectLogbook procedure yields for the configuration id
		/// and the slot's start and stop times, each with its child blocks loaded. The result's
		/// integrity flag turns false as soon as any single entry fails its checksum check, but
		/// that entry is still returned.
		/// </summary>
		public DatabaseResultList<ILogbook> GetLogbookEntries(IConfiguration configuration, IPeriod timeslot)
		{
			if (configuration == null) throw new ArgumentNullException("configuration");
			if (timeslot == null) throw new ArgumentNullException("timeslot");

			IList<ILogbook> logbooks = new List<ILogbook>();
			var dataIntegrity = true;
			// The connection wrapper is disposed when the method leaves this block, both on return
			// and on exception.
			using (DatabaseConnection<NpgsqlConnection> database = _factory.Create(true))
			{
				try
				{
					NpgsqlConnection connection = database.Open();
					// Every query below runs on this one command and transaction. Because the
					// command is reused, each query must set CommandText and clear Parameters
					// before adding its own, or the previous query's parameters would be sent
					// along.
					using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
					using (NpgsqlCommand command = connection.CreateCommand())
					{
						command.Transaction = transaction;
						try
						{
							command.CommandText = "selectLogbook";
							// CommandType is set only here, so the later child queries
							// (selectCalibrationEvent, selectCalibrationReference,
							// selectCalibrationData) also run as stored procedures.
							command.CommandType = CommandType.StoredProcedure;
							command.Parameters.Clear();
							// Parameter values are assigned by index right after each Add, so the
							// Add order must stay configurationRef, startTime, stopTime to match
							// indexes 0, 1 and 2.
							command.Parameters.Add(new NpgsqlParameter("configurationRef", NpgsqlTypes.NpgsqlDbType.Bigint));
							command.Parameters[0].Value = configuration.DatabaseId;
							command.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
							command.Parameters[1].Value = timeslot.StartTime;
							command.Parameters.Add(new NpgsqlParameter("stopTime",NpgsqlTypes.NpgsqlDbType.Timestamp));
							command.Parameters[2].Value = timeslot.StopTime;
							
							using (var tempdataset = new DataSet())
							{
								tempdataset.Locale = CultureInfo.InvariantCulture;
								using (var adapter = new NpgsqlDataAdapter(command))
								{
									// Fill reads every logbook row into the DataSet and is done
									// with its reader before the loop starts. That leaves the
									// connection and command free for the per-logbook child
									// queries issued inside the loop.
									adapter.Fill(tempdataset);
								}
								foreach (DataRow logbookRow in tempdataset.Tables[0].Rows)
								{
									// The logbookType column selects which logbook is built from
									// the raw logbookData bytes. The row id becomes its
									// DatabaseId, which the child queries below pass as
									// logbookRef.
									ILogbook temp_logbook = LogbookDatabaseWrapper.CreateLogbookFromByteArray((short)logbookRow["logbookType"], (byte[])logbookRow["logbookData"]);
									temp_logbook.DatabaseId = (long)logbookRow["id"];
									logbooks.Add(temp_logbook);
									// The checksum is recomputed from the decoded logbook and its
									// raw bytes and compared with the stored crc column. An entry
									// counts as invalid on a mismatch, or if decoding already set
									// ChecksumInvalid; the |= keeps any other integrity bits the
									// entry carries.
									int crc = LogbookDatabaseWrapper.CalculateChecksum(temp_logbook, (byte[])logbookRow["logbookData"]);
									if ((crc != (int)logbookRow["crc"]) || temp_logbook.DataIntegrity.IsChecksumInvalid())
									{
										temp_logbook.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
										dataIntegrity = false;
									}

									// Analyzer calibration logbooks receive result blocks from
									// selectCalibrationEvent, then additional-info and point
									// blocks from selectCalibrationData.
									if (temp_logbook is IAnalyzerCalibrationLogbook)
									{
										command.CommandText = "selectCalibrationEvent";
										command.Parameters.Clear();
										command.Parameters.Add(new NpgsqlParameter("logbookRef", NpgsqlTypes.NpgsqlDbType.Bigint));
										command.Parameters[0].Value = temp_logbook.DatabaseId;

										using (var tempresultdataset = new DataSet())
										{
											tempresultdataset.Locale = CultureInfo.InvariantCulture;
											using (var adapter = new NpgsqlDataAdapter(command))
											{
												adapter.Fill(tempresultdataset);
											}
											// Rows are keyed by their number column, so blocks are
											// appended in ascending number order whatever order
											// the rows arrive in; for example, numbers 3, 1, 2 are
											// added as 1, 2, 3. A repeated number makes
											// SortedList.Add throw ArgumentException, which none
											// of this method's catch clauses take.
											var results = new SortedList<short, AnalyzerCalResultBlock>();
											foreach (DataRow resultDataRow in tempresultdataset.Tables[0].Rows)
											{
												var resultBlock = new AnalyzerCalResultBlock();
												resultBlock.Description = (string)resultDataRow["description"];
												// The result is stored as an int column and turned
												// back into a float by DatabaseHelper.IntToFloat.
												resultBlock.Result = DatabaseHelper.IntToFloat((int)resultDataRow["result"]);
												// Enum.ToObject accepts any integer, so a unit code
												// with no matching UnitId member gives an undefined
												// enum value rather than an exception.
												resultBlock.ResultUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultDataRow["resultUnit"], CultureInfo.InvariantCulture));
												resultBlock.GuiUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultDataRow["guiUnit"], CultureInfo.InvariantCulture));
												resultBlock.GuiPrecision = Convert.ToByte(resultDataRow["guiPrecision"], CultureInfo.InvariantCulture);
												results.Add((short)resultDataRow["number"], resultBlock);
											}
											foreach (AnalyzerCalResultBlock calResultBlock in results.Values)
											{
												((IAnalyzerCalibrationLogbook)temp_logbook).ResultBlocks.Add(calResultBlock);
											}
										}

										command.CommandText = "selectCalibrationData";
										command.Parameters.Clear();
										command.Parameters.Add(new NpgsqlParameter("logbookRef", NpgsqlTypes.NpgsqlDbType.Bigint));
										command.Parameters[0].Value = temp_logbook.DatabaseId;

										using (var tempresultdataset = new DataSet())
										{
											tempresultdataset.Locale = CultureInfo.InvariantCulture;
											using (var adapter = new NpgsqlDataAdapter(command))
											{
												adapter.Fill(tempresultdataset);
											}
											var infos = new SortedList<short, IAnalyzerCalAdditionalInfoBlock>();
											var results = new SortedList<short, IAnalyzerCalPointBlock>();
											
											// One formatter, with CalibrationDataBinder as its
											// binder, is shared by all rows of this query. Each
											// row's calibrationData bytes get their own
											// MemoryStream, so one payload cannot run into the
											// next.
											var binaryFormatter = new BinaryFormatter { Binder = new CalibrationDataBinder() };
											foreach (DataRow resultDataRow in tempresultdataset.Tables[0].Rows)
											{
												// The resultType column decides which list a row
												// joins; result types without a case here are
												// skipped without error.
												switch ((short)resultDataRow["resultType"])
												{
													case (short)CalibrationResultType.AdditionalInfo:
														using (var memoryStream = new MemoryStream((byte[])resultDataRow["calibrationData"]))
														{
															var info = (IAnalyzerCalAdditionalInfoBlock)binaryFormatter.Deserialize(memoryStream);
															infos.Add((short)resultDataRow["number"], info);
														}
														break;
													case (short)CalibrationResultType.PointData:
														using (var memoryStream = new MemoryStream((byte[])resultDataRow["calibrationData"]))
														{
															var result = (IAnalyzerCalPointBlock)binaryFormatter.Deserialize(memoryStream);
															results.Add((short)resultDataRow["number"], result);
														}
														break;
												}
											}
											// Additional-info blocks are appended before point
											// blocks, each group in ascending number order.
											foreach (var info in infos.Values)
											{
												((IAnalyzerCalibrationLogbook)temp_logbook).AdditionalBlocks.Add(info);
											}
											foreach (var result in results.Values)
											{
												((IAnalyzerCalibrationLogbook)temp_logbook).PointBlocks.Add(result);
											}
										}
									}

									// This check is separate from the analyzer check, so a logbook
									// implementing both interfaces is loaded by both branches.
									// Calibration logbooks get events, then references, then data
									// sets, standard additions and samples, in that query order.
									if (temp_logbook is ICalibrationLogbook)
									{
										command.CommandText = "selectCalibrationEvent";
										command.Parameters.Clear();
										command.Parameters.Add(new NpgsqlParameter("logbookRef", NpgsqlTypes.NpgsqlDbType.Bigint));
										command.Parameters[0].Value = temp_logbook.DatabaseId;

										using (var tempresultdataset = new DataSet())
										{
											tempresultdataset.Locale = CultureInfo.InvariantCulture;
											using (var adapter = new NpgsqlDataAdapter(command))
											{
												adapter.Fill(tempresultdataset);
											}
											var results = new SortedList<short, CalResultBlock>();
											foreach (DataRow resultDataRow in tempresultdataset.Tables[0].Rows)
											{
												var resultBlock = new CalResultBlock();
												resultBlock.Description = (string)resultDataRow["description"];
												resultBlock.Result = DatabaseHelper.IntToFloat((int)resultDataRow["result"]);
												resultBlock.ResultUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultDataRow["resultUnit"], CultureInfo.InvariantCulture));
												resultBlock.GuiUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultDataRow["guiUnit"], CultureInfo.InvariantCulture));
												resultBlock.GuiPrecision = Convert.ToByte(resultDataRow["guiPrecision"], CultureInfo.InvariantCulture);
												results.Add((short)resultDataRow["number"], resultBlock);
											}
											// Events are appended to CalibrationEvents in
											// ascending number order.
											var tempCalibrationLogbook = (ICalibrationLogbook)temp_logbook;
											foreach (CalResultBlock calResultBlock in results.Values)
											{
												tempCalibrationLogbook.CalibrationEvents.Add(calResultBlock);
											}
										}

										// References come from their own procedure, called with
										// the same single logbookRef parameter.
										command.CommandText = "selectCalibrationReference";
										command.Parameters.Clear();
										command.Parameters.Add(new NpgsqlParameter("logbookRef", NpgsqlTypes.NpgsqlDbType.Bigint));
										command.Parameters[0].Value = temp_logbook.DatabaseId;

										using (var tempresultdataset = new DataSet())
										{
											tempresultdataset.Locale = CultureInfo.InvariantCulture;
											using (var adapter = new NpgsqlDataAdapter(command))
											{
												adapter.Fill(tempresultdataset);
											}
											var results = new SortedList<short, CalReferenceBlock>();
											foreach (DataRow resultDataRow in tempresultdataset.Tables[0].Rows)
											{
												// Nominal, raw, instantaneous and temperature values
												// are each stored as an int value plus unit, GUI
												// unit and GUI precision columns. Convert.ToByte for
												// the precisions and Convert.ToUInt16 for setupTime
												// throw OverflowException for values outside 0–255
												// and 0–65535.
												var resultBlock = new CalReferenceBlock
												{
													Validity = (Validities)Enum.ToObject(typeof(Validities), Convert.ToInt32(resultDataRow["validity"], CultureInfo.InvariantCulture)), 
													NominalValue = DatabaseHelper.IntToFloat((int)resultDataRow["nominalValue"]), 
													NominalUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultDataRow["nominalUnit"], CultureInfo.InvariantCulture)), 
													NominalGuiUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultDataRow["nominalGuiUnit"], CultureInfo.InvariantCulture)), 
													NominalGuiPrecision = Convert.ToByte(resultDataRow["nominalGuiPrecision"], CultureInfo.InvariantCulture), 
													RawValue = DatabaseHelper.IntToFloat((int)resultDataRow["rawValue"]), 
													RawUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultDataRow["rawUnit"], CultureInfo.InvariantCulture)), 
													RawGuiUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultDataRow["rawGuiUnit"], CultureInfo.InvariantCulture)), 
													RawGuiPrecision = Convert.ToByte(resultDataRow["rawGuiPrecision"], CultureInfo.InvariantCulture), 
													InstantaneousValue = DatabaseHelper.IntToFloat((int)resultDataRow["instantaneousValue"]), 
													InstantaneousUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultDataRow["instantaneousUnit"], CultureInfo.InvariantCulture)), 
													InstantaneousGuiUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultDataRow["instantaneousGuiUnit"], CultureInfo.InvariantCulture)), 
													InstantaneousGuiPrecision = Convert.ToByte(resultDataRow["instantaneousGuiPrecision"], CultureInfo.InvariantCulture), 
													Temperature = DatabaseHelper.IntToFloat((int)resultDataRow["temperature"]), 
													TemperatureUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultDataRow["temperatureUnit"], CultureInfo.InvariantCulture)), 
													TemperatureGuiUnit = (AutoRanging.UnitId)Enum.ToObject(typeof(AutoRanging.UnitId), Convert.ToInt32(resultDataRow["temperatureGuiUnit"], CultureInfo.InvariantCulture)), 
													TemperatureGuiPrecision = Convert.ToByte(resultDataRow["temperatureGuiPrecision"], CultureInfo.InvariantCulture), 
													SettingTime = Convert.ToUInt16(resultDataRow["setupTime"], CultureInfo.InvariantCulture)
												};
												// References are keyed by number like the other
												// block types, so a duplicate number throws here
												// too.
												results.Add((short)resultDataRow["number"], resultBlock);
											}
											var tempCalibrationLogbook = (ICalibrationLogbook)temp_logbook;
											foreach (CalReferenceBlock calResultBlock in results.Values)
											{
												tempCalibrationLogbook.References.Add(calResultBlock);
											}
										}

										command.CommandText = "selectCalibrationData";
										command.Parameters.Clear();
										command.Parameters.Add(new NpgsqlParameter("logbookRef", NpgsqlTypes.NpgsqlDbType.Bigint));
										command.Parameters[0].Value = temp_logbook.DatabaseId;

										using (var tempresultdataset = new DataSet())
										{
											tempresultdataset.Locale = CultureInfo.InvariantCulture;
											using (var adapter = new NpgsqlDataAdapter(command))
											{
												adapter.Fill(tempresultdataset);
											}
											// Each result type is collected in its own list keyed
											// by number, so every group stays in number order
											// independently of the others.
											var dataSets = new SortedList<short, ICalDataSetBlock>();
											var standardAdditions = new SortedList<short, ICalStandardAdditionBlock>();
											var samples = new SortedList<short, ICalSampleBlock>();
											
											// A new formatter with the same binder is created for
											// this calibration-data query.
											var binaryFormatter = new BinaryFormatter { Binder = new CalibrationDataBinder() };
											foreach (DataRow resultDataRow in tempresultdataset.Tables[0].Rows)
											{
												switch ((short)resultDataRow["resultType"])
												{
													case (short)CalibrationResultType.DataSet:
														using (var memoryStream = new MemoryStream((byte[])resultDataRow["calibrationData"]))
														{
															var dataSet = (ICalDataSetBlock)binaryFormatter.Deserialize(memoryStream);
															dataSets.Add((short)resultDataRow["number"], dataSet);
														}
														break;
													case (short)CalibrationResultType.StandardAddition:
														using (var memoryStream = new MemoryStream((byte[])resultDataRow["calibrationData"]))
														{
															var standardAddition = (ICalStandardAdditionBlock)binaryFormatter.Deserialize(memoryStream);
															standardAdditions.Add((short)resultDataRow["number"], standardAddition);
														}
														break;
													case (short)CalibrationResultType.Sample:
														using (var memoryStream = new MemoryStream((byte[])resultDataRow["calibrationData"]))
														{
															var sample = (ICalSampleBlock)binaryFormatter.Deserialize(memoryStream);
															samples.Add((short)resultDataRow["number"], sample);
														}
														break;
												}
											}
											// Blocks are appended group by group: all data sets,
											// then all standard additions, then all samples.
											var tempCalibrationLogbook = (ICalibrationLogbook)temp_logbook;
											foreach (var dataSet in dataSets.Values)
											{
												tempCalibrationLogbook.DataSets.Add(dataSet);
											}
											foreach (var standardAddition in standardAdditions.Values)
											{
												tempCalibrationLogbook.StandardAdditions.Add(standardAddition);
											}
											foreach (var sample in samples.Values)
											{
												tempCalibrationLogbook.Samples.Add(sample);
											}
										}
									}
								}
							}
							// Commit runs only after every logbook and all of its child blocks
							// have been read; the transaction wraps only reads here.
							transaction.Commit();

							// dataIntegrity stays true only if no entry was flagged in the loop;
							// when no rows are returned, the list is empty and the flag is true.
							return new DatabaseResultList<ILogbook>(logbooks, dataIntegrity);
						}
						catch (NpgsqlException ex)
						{
							// An Npgsql failure inside the queries rolls the transaction back
							// before being rewrapped as DatabaseException. Other exceptions, such
							// as an InvalidCastException from the row casts, pass this catch and
							// leave through the using blocks.
							transaction.Rollback();
							throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
						}
					}
				}
				catch (NpgsqlException ex)
				{
					// These outer handlers cover opening the connection and starting the
					// transaction. They also take any InvalidOperationException from the queries,
					// which the inner catch does not handle.
					throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
				}
				catch (InvalidOperationException ex)
				{
					throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
				}
			}
			
		}

		/// <summary>
		/// Forwards to the helper together with this layer's connection factory and returns its
		/// DatabaseIdInfo unchanged.
		/// </summary>
		public DatabaseIdInfo StoreIfNewDeviceEvents(long configurationId, IList<IDeviceEvent> deviceEvents)
		{
			return PostgreMeasurementDatabaseLayerHelper.StoreIfNewDeviceEvents(_factory, configurationId, deviceEvents);
		}
	}
}
