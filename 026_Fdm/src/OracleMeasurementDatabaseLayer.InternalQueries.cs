/*
 * Reads device events, batches and available-data summaries from an Oracle database and turns the
 * result rows into business entities. Each reader picks an SQL text from ORResources based on
 * which optional arguments are present, binds the parameters, fills a DataSet through an
 * OracleDataAdapter and maps the first table row by row. For events and batches, a checksum is
 * recomputed for each mapped object and compared with the stored crc column; a mismatch, or an
 * integrity value already marked invalid, adds ChecksumInvalid to that entity and clears the
 * list-wide flag returned in DatabaseResultList. The event and batch readers open their own
 * connection and wrap OracleException in DatabaseException. The three period helpers instead reuse
 * a command supplied by the caller, and they let exceptions pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Oracle.DataAccess.Client;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
	internal partial class OracleMeasurementDatabaseLayer : IMeasurementDatabaseLayer
	{
		#region IMeasurementDatabaseLayer Members

		#region Events

		/// <summary>
		/// Chooses one of three queries. If neither stopId nor maxResults is given, it reads the
		/// whole time window. If only maxResults is given, it reads the time window capped at that
		/// many rows. If both are given, it reads by stopId and ignores period entirely. For
		/// example, stopId = 7 and maxResults = 50 binds :id = 7 and :maxResults = 50 and never
		/// reads period. A stopId without maxResults throws InvalidOperationException, which the
		/// outer catch turns into DatabaseException.
		/// </summary>
		private DatabaseResultList<IDeviceEvent> GetDeviceEvents(IConfiguration config, IPeriod period, long? stopId, int? maxResults)
		{
			if (config == null)
				throw new ArgumentNullException("config");

			// The connection wrapper is disposed when this block ends, so every return path
			// releases it.
			using (var dbConnection = _factory.Create(true))
			{
				try
				{
					var connection = dbConnection.Open();

					// The read runs inside a ReadCommitted transaction so that a failing Oracle
					// call can be rolled back in the inner catch.
					using (OracleTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
					{
						using (OracleCommand command = connection.CreateCommand())
						{
							command.Transaction = transaction;

							try
							{
								if (!stopId.HasValue && !maxResults.HasValue)
								{
									command.CommandText = ORResources.Sql_SelectDeviceEvent;
									command.Parameters.Add(":configurationRef", config.DatabaseId);
									command.Parameters.Add(":startTime", period.StartTime);
									command.Parameters.Add(":stopTime", period.StopTime);
								}
								else if (!stopId.HasValue && maxResults.HasValue)
								{
									command.CommandText = ORResources.Sql_SelectDeviceEventByMaxResult;
									command.Parameters.Add(":configurationRef", config.DatabaseId);
									command.Parameters.Add(":startTime", period.StartTime);
									command.Parameters.Add(":stopTime", period.StopTime);
									command.Parameters.Add(":maxResults", maxResults.Value);
								}
								else if (maxResults.HasValue)
								{
									command.CommandText = ORResources.Sql_SelectDeviceEventByStopId;
									command.Parameters.Add(":configurationRef", config.DatabaseId);
									// In the stopId query, the row id in :id replaces the time
									// window as the starting point.
									command.Parameters.Add(":id", stopId.Value);
									command.Parameters.Add(":maxResults", maxResults.Value);
								}
								else
									throw new InvalidOperationException("Not supported");

								// The invariant locale keeps the DataSet's comparisons and
								// formatting independent of the machine's culture.
								using (var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
								{
									using (var adapter = new OracleDataAdapter(command))
									{
										adapter.Fill(dataSet);
									}

									// The commit happens right after the fill, before any row is
									// mapped, so mapping errors later in the loop do not involve
									// the transaction.
									transaction.Commit();

									// If the fill produced no table, control leaves these blocks
									// and reaches the empty, valid result at the end of the
									// method.
									if (dataSet.Tables.Count > 0)
									{
										var result = new List<IDeviceEvent>();
										// Starts true and stays true for an empty table; a single
										// failing checksum in any row or sub-record sets it to
										// false for the whole list.
										bool isDataIntegrityValid = true;

										foreach (DataRow row in dataSet.Tables[0].Rows)
										{
											// Columns are read by name. Offsets are stored as tick
											// counts. A missing eventText becomes an empty string,
											// but missing user columns stay null. Convert.ToByte
											// throws OverflowException for values above 255, and
											// that exception is not wrapped.
											var deviceEvent = new DeviceEvent
																{
																	DatabaseId = Convert.ToInt64(row["id"], CultureInfo.InvariantCulture),
																	TimeStamp = (DateTime)row["timeSt"],
																	TimeStampOffset = new TimeSpan(Convert.ToInt64(row["timeStOffset"], CultureInfo.InvariantCulture)),
																	SeqNumber = Convert.ToByte(row["seqNumber"], CultureInfo.InvariantCulture),
																	EventCategory = (DeviceEventCategoryType)Enum.ToObject(typeof(DeviceEventCategoryType), Convert.ToByte(row["eventCategory"], CultureInfo.InvariantCulture)),
																	EventText = row.IsNull("eventText") ? String.Empty : row["eventText"].ToString(),
																	Flags = (DeviceEventTypes)Enum.ToObject(typeof(DeviceEventTypes), Convert.ToByte(row["eventFlags"], CultureInfo.InvariantCulture)),
																	UserId = row.IsNull("userId") ? null : (string)row["userId"],
																	UserName = row.IsNull("userName") ? null : (string)row["userName"],
																	DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture)),
																};

											// The event's own stored checksum is read by position
											// 10, not by name. A row fails if this value differs
											// from the recomputed one, or if the stored
											// dataIntegrity already carries ChecksumInvalid. For
											// example, stored 1234 and recomputed 1234 still fail
											// when the flag is already set.
											var crc = Convert.ToInt32(row[10], CultureInfo.InvariantCulture);
											// The checksum is computed before the additional and
											// calibration objects are attached to the event.
											var checksum = Checksum.CalculateChecksum(deviceEvent);
											if (crc != checksum || deviceEvent.DataIntegrity.IsChecksumInvalid())
											{
												deviceEvent.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
												isDataIntegrityValid = false;
											}

											// additional information
											if (!row.IsNull(20))
											{
												// A non-null value at column 20, the additional-info
												// checksum, is taken to mean the row carries
												// additional event data. Flags is unboxed directly
												// as short, so the column must arrive as Int16.
												// HighValue and Amount are stored as integers and
												// converted back through DatabaseHelper.
												var eventInfo = new AdditionalEventInfo
																{
																	Flags = (short)row["flags"],
																	ChannelNumber = Convert.ToInt32(row["channelNumber"], CultureInfo.InvariantCulture),
																	StartTime = (DateTime)row["startTime"],
																	StartTimeOffset = new TimeSpan(Convert.ToInt64(row["startTimeOffset"], CultureInfo.InvariantCulture)),
																	Duration = Convert.ToUInt32(row["duration"], CultureInfo.InvariantCulture),
																	HighValue = DatabaseHelper.IntToFloat(Convert.ToInt32(row["highValue"], CultureInfo.InvariantCulture)),
																	HighValueDimension = row.IsNull("highValueDimension") ? String.Empty : (string)row["highValueDimension"],
																	Amount = DatabaseHelper.LongToDouble(Convert.ToInt64(row["amount"], CultureInfo.InvariantCulture)),
																	AmountDimension = row.IsNull("amountDimension") ? String.Empty : (string)row["amountDimension"]
																};

												// The crc and checksum variables are reused. A
												// mismatch here marks the parent event, not
												// eventInfo, as invalid.
												crc = Convert.ToInt32(row[20], CultureInfo.InvariantCulture);
												checksum = Checksum.CalculateChecksum(eventInfo);
												if (crc != checksum)
												{
													deviceEvent.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
													isDataIntegrityValid = false;
												}
												deviceEvent.AdditionalEventInfo = eventInfo;
											}

											//calibration information
											if (!row.IsNull(41))
											{
												// Column 41, the calibration checksum, signals that
												// calibration data is present. All other calibration
												// fields are read by position from 21 to 45,
												// skipping 41. Text columns 21–24 and 40 default to
												// empty, while 42–45 stay null. Enum fields are
												// plain casts of the stored integers.
												var calibrationInfo = new AdditionalCalibrationInfo
																		{
																			DeviceTag = row.IsNull(21) ? string.Empty : (string)row[21],
																			SerialNumber = row.IsNull(22) ? string.Empty : (string)row[22],
																			DeviceName = row.IsNull(23) ? string.Empty : (string)row[23],
																			OrderCode = row.IsNull(24) ? string.Empty : (string)row[24],
																			TemperatureUnit = (CalibrationInfoUnitKeys)Convert.ToInt32(row[25], CultureInfo.InvariantCulture),
																			Decimal = Convert.ToByte(row[26], CultureInfo.InvariantCulture),
																			OperationHour = Convert.ToUInt32(row[27], CultureInfo.InvariantCulture),
																			ReferenceTemperatur = DatabaseHelper.IntToFloat(Convert.ToInt32(row[28], CultureInfo.InvariantCulture)),
																			MeasuredTemperatur = DatabaseHelper.IntToFloat(Convert.ToInt32(row[29], CultureInfo.InvariantCulture)),
																			Deviation = DatabaseHelper.IntToFloat(Convert.ToInt32(row[30], CultureInfo.InvariantCulture)),
																			Uncertainty = DatabaseHelper.IntToFloat(Convert.ToInt32(row[31], CultureInfo.InvariantCulture)),
																			Adjustment = DatabaseHelper.IntToFloat(Convert.ToInt32(row[32], CultureInfo.InvariantCulture)),
																			LowerAllowedDeviationLimit = DatabaseHelper.IntToFloat(Convert.ToInt32(row[33], CultureInfo.InvariantCulture)),
																			UpperAllowedDeviationLimit = DatabaseHelper.IntToFloat(Convert.ToInt32(row[34], CultureInfo.InvariantCulture)),
																			LowerWarningValue = DatabaseHelper.IntToFloat(Convert.ToInt32(row[35], CultureInfo.InvariantCulture)),
																			UpperWarningValue = DatabaseHelper.IntToFloat(Convert.ToInt32(row[36], CultureInfo.InvariantCulture)),
																			Assessment = (CalibrationInfoAssessmentKeys)Convert.ToInt32(row[37], CultureInfo.InvariantCulture),
																			CalibrationId = Convert.ToUInt32(row[38], CultureInfo.InvariantCulture),
																			Status = (CalibrationInfoValueStatus)Convert.ToInt32(row[39], CultureInfo.InvariantCulture),
																			CertificateNumber = row.IsNull(40) ? string.Empty : (string)row[40],
																			ExtendedOrderCode = row.IsNull(42) ? null : (string)row[42],
																			EhOrderNumber = row.IsNull(43) ? null : (string)row[43],
																			CustomerOrderNumber = row.IsNull(44) ? null : (string)row[44],
																			BuildInCeramicReference = row.IsNull(45) ? null : (string)row[45],
																		};

												// Checks the calibration part against its own stored
												// checksum. A failure again marks the parent event
												// and clears the list flag.
												crc = Convert.ToInt32(row[41], CultureInfo.InvariantCulture);
												checksum = Checksum.CalculateChecksum(calibrationInfo);
												if (crc != checksum)
												{
													deviceEvent.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
													isDataIntegrityValid = false;
												}
												deviceEvent.AdditionalCalibrationInfo = calibrationInfo;
											}

											result.Add(deviceEvent);
										}

										// Every row is returned, including rows with invalid
										// checksums; the caller sees the failures through each
										// entity's DataIntegrity and the list flag.
										return new DatabaseResultList<IDeviceEvent>(result, isDataIntegrityValid);
									}
								}
							}
							catch (OracleException oracleException)
							{
								// An Oracle failure while filling rolls back the transaction
								// before it is wrapped. Failures during Open or BeginTransaction
								// skip this handler and are wrapped by the outer catch.
								transaction.Rollback();

								throw new DatabaseException(ORResources.Txt_DatabaseError, oracleException);
							}
						}
					}
				}
				catch (OracleException oracleException)
				{
					throw new DatabaseException(ORResources.Txt_DatabaseError, oracleException);
				}
				catch (InvalidOperationException operationException)
				{
					// This also catches the unsupported-arguments exception thrown above, so
					// callers receive DatabaseException for that case too.
					throw new DatabaseException(ORResources.Txt_DatabaseError, operationException);
				}
			}
			// Reached only when the fill returned no table.
			return new DatabaseResultList<IDeviceEvent>(new List<IDeviceEvent>(), true);
		}
		#endregion


		#region Batches

		/// <summary>
		/// Runs without a transaction. The paged query needs both reportStopId and maxResults. If
		/// either is missing, every batch for batchSettingsId is read and the other value is
		/// ignored. For example, reportStopId = 5 with maxResults = null uses Sql_SelectBatches.
		/// </summary>
		private DatabaseResultList<IBatch> GetBatchesInternal(long batchSettingsId, long? reportStopId, int? maxResults)
		{
			// Declared outside the connection block so that the early return and the final return
			// hand back the same list and flag.
			bool isDataIntegrityValid = true;
			var result = new List<IBatch>();

			using (var dbConnection = _factory.Create(true))
			{
				try
				{
					var connection = dbConnection.Open();

					using (OracleCommand command = connection.CreateCommand())
					{
						if (reportStopId.HasValue && maxResults.HasValue)
						{
							command.CommandText = ORResources.Sql_SelectBatchesByStopId;
							command.Parameters.Add(":batchSettingsRef", batchSettingsId);
							command.Parameters.Add(":id", reportStopId.Value);
							command.Parameters.Add(":maxResults", maxResults.Value);
						}
						else
						{
							command.CommandText = ORResources.Sql_SelectBatches;
							command.Parameters.Add(":batchSettingsRef", batchSettingsId);
						}

						using (var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
						{
							using (var adapter = new OracleDataAdapter(command))
							{
								adapter.Fill(dataSet);
							}

							if (dataSet.Tables.Count > 0)
							{
								// An empty table returns an empty list marked valid, which is the
								// same outcome as falling through.
								if (dataSet.Tables[0].Rows.Count <= 0) return new DatabaseResultList<IBatch>(result, isDataIntegrityValid);
								foreach (DataRow row in dataSet.Tables[0].Rows)
								{
									// Missing text columns, including user ids and names, become
									// empty strings here, unlike the event mapping where they stay
									// null. TimePeriod is rebuilt from the duration column's tick
									// count.
									var batch = new Batch
												{
													DatabaseId = Convert.ToInt64(row["id"], CultureInfo.InvariantCulture),
													DataIntegrity = (DataIntegrityType)Enum.ToObject(typeof(DataIntegrityType), Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture)),
													StartTime = (DateTime)row["startTime"],
													StartTimeOffset = new TimeSpan(Convert.ToInt64(row["startTimeOffset"], CultureInfo.InvariantCulture)),
													StopTime = (DateTime)row["stopTime"],
													StopTimeOffset = new TimeSpan(Convert.ToInt64(row["stopTimeOffset"], CultureInfo.InvariantCulture)),
													AnalysisKind = (AnalysisType)Enum.ToObject(typeof(AnalysisType), Convert.ToInt32(row["kind"], CultureInfo.InvariantCulture)),
													Description = row.IsNull("description") ? string.Empty : (string)row["description"],
													Name = row.IsNull("name") ? string.Empty : (string)row["name"],
													BatchNumber = row.IsNull("batchNumber") ? string.Empty : (string)row["batchNumber"],
													Flag = Convert.ToByte(row["statusFlag"], CultureInfo.InvariantCulture),
													StartUserId = row.IsNull("startUserId") ? string.Empty : (string)row["startUserId"],
													StartUserName = row.IsNull("startUserName") ? string.Empty : (string)row["startUserName"],
													StopUserId = row.IsNull("stopUserId") ? string.Empty : (string)row["stopUserId"],
													StopUserName = row.IsNull("stopUserName") ? string.Empty : (string)row["stopUserName"],
													TimePeriod = new TimeSpan(Convert.ToInt64(row["duration"], CultureInfo.InvariantCulture))
												};

									// The flags column is a separate byte from statusFlag.
									// IsAdditionalHour is derived from it before CalculateChecksum
									// runs on the batch.
									byte valueForAdditionalHour = Convert.ToByte(row["flags"], CultureInfo.InvariantCulture);
									batch.IsAdditionalHour = DatabaseHelper.IsAdditionalHour(valueForAdditionalHour);


									// Here the stored checksum is read by column name. As with
									// events, an integrity value already marked invalid also fails
									// the batch.
									var crc = Convert.ToInt32(row["crc"], CultureInfo.InvariantCulture);
									var checksum = Checksum.CalculateChecksum(batch);
									if (crc != checksum || batch.DataIntegrity.IsChecksumInvalid())
									{
										batch.DataIntegrity |= DataIntegrityType.ChecksumInvalid;
										isDataIntegrityValid = false;
									}


									result.Add(batch);
								}
							}
						}
					}
				}
				catch (OracleException oracleException)
				{
					// Only Oracle errors are wrapped; conversion and cast failures from the
					// mapping propagate unchanged.
					throw new DatabaseException(ORResources.Txt_DatabaseError, oracleException);
				}
			}

			return new DatabaseResultList<IBatch>(result, isDataIntegrityValid);
		}

		#endregion

		#region Available

		/// <summary>
		/// The command belongs to the caller and is overwritten here. The text is chosen by
		/// channel.IsAnalog, and the parameters are rebound. The first result row is expected to
		/// hold the earliest date, the latest date and a count, in that order.
		/// </summary>
		private static IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId, IChannel channel, IPeriod maximumPeriod, OracleCommand command)
		{
			if (channel.IsAnalog)
			{
				command.CommandText = ORResources.Sql_SelectMinMaxCountAnalogChannelReport;
				// Clearing is needed because the command is reused across calls; without it,
				// earlier parameters would stay attached and be sent again.
				command.Parameters.Clear();
				command.Parameters.Add(":configurationRef", configurationId);
				command.Parameters.Add(":analogChannelRef", channel.DatabaseId);
				command.Parameters.Add(":startTime", maximumPeriod.StartTime);
				command.Parameters.Add(":stopTime", maximumPeriod.StopTime);
			}
			else
			{
				command.CommandText = ORResources.Sql_SelectMinMaxCountDigitalChannelReport;
				command.Parameters.Clear();
				command.Parameters.Add(":configurationRef", configurationId);
				command.Parameters.Add(":digitalChannelRef", channel.DatabaseId);
				command.Parameters.Add(":startTime", maximumPeriod.StartTime);
				command.Parameters.Add(":stopTime", maximumPeriod.StopTime);
			}

			using (var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
			{
				using (var adapter = new OracleDataAdapter(command))
				{
					adapter.Fill(dataSet);
				}

				if (dataSet.Tables.Count > 0)
				{
					if (dataSet.Tables[0].Rows.Count > 0)
					{
						DataRow row = dataSet.Tables[0].Rows[0];
						// When no report matches, the min and max columns come back null. The
						// helper then reports the full maximumPeriod with a count of 0, and column
						// 2 is never read.
						if (row.IsNull(0) || row.IsNull(1))
							return new MeasurementSizeInfo(maximumPeriod, 0);

						var firstDate = (DateTime)row[0];
						var lastDate = (DateTime)row[1];
						var count = Convert.ToInt64(row[2], CultureInfo.InvariantCulture);

						// The returned period is the actual span found, which can be narrower than
						// maximumPeriod.
						return new MeasurementSizeInfo(new Period(firstDate, lastDate), count);
					}
				}
			}

			// Reached when the fill yields no table or no row; the result is the same as the null
			// case above.
			return new MeasurementSizeInfo(maximumPeriod, 0);
		}

		/// <summary>
		/// Same flow as the overload above, but uses the ByAnalysisType queries and also filters by
		/// analysisType.
		/// </summary>
		private static IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId, IChannel channel, IPeriod maximumPeriod, OracleCommand command, AnalysisType analysisType)
		{
			if (channel.IsAnalog)
			{
				command.CommandText = ORResources.Sql_SelectMinMaxCountAnalogChannelReportByAnalysisType;
				command.Parameters.Clear();
				command.Parameters.Add(":configurationRef", configurationId);
				command.Parameters.Add(":analogChannelRef", channel.DatabaseId);
				command.Parameters.Add(":startTime", maximumPeriod.StartTime);
				command.Parameters.Add(":stopTime", maximumPeriod.StopTime);
				// The enum is bound as its underlying int value.
				command.Parameters.Add(":analysisType", (int)analysisType);
			}
			else
			{
				command.CommandText = ORResources.Sql_SelectMinMaxCountDigitalChannelReportByAnalysisType;
				command.Parameters.Clear();
				command.Parameters.Add(":configurationRef", configurationId);
				command.Parameters.Add(":digitalChannelRef", channel.DatabaseId);
				command.Parameters.Add(":startTime", maximumPeriod.StartTime);
				command.Parameters.Add(":stopTime", maximumPeriod.StopTime);
				command.Parameters.Add(":analysisType", (int)analysisType);
			}

			using (var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
			{
				using (var adapter = new OracleDataAdapter(command))
				{
					adapter.Fill(dataSet);
				}

				if (dataSet.Tables.Count > 0)
				{
					if (dataSet.Tables[0].Rows.Count > 0)
					{
						DataRow row = dataSet.Tables[0].Rows[0];
						if (row.IsNull(0) || row.IsNull(1))
							return new MeasurementSizeInfo(maximumPeriod, 0);

						var firstDate = (DateTime)row[0];
						var lastDate = (DateTime)row[1];
						var count = Convert.ToInt64(row[2], CultureInfo.InvariantCulture);

						return new MeasurementSizeInfo(new Period(firstDate, lastDate), count);
					}
				}
			}

			return new MeasurementSizeInfo(maximumPeriod, 0);
		}


		/// <summary>
		/// Unlike the report helpers, these queries bind no configuration id; the channel's
		/// DatabaseId alone selects the data. The third column is read as the Int64 count that goes
		/// into MeasurementSizeInfo.
		/// </summary>
		private static IMeasurementSizeInfo GetAvailableMeasurementsPeriod(IChannel channel, IPeriod maximumPeriod, OracleCommand command)
		{
			if (channel.IsAnalog)
			{
				command.CommandText = ORResources.Sql_SelectMinMaxSumAnalogChannel;
				command.Parameters.Clear();
				command.Parameters.Add(":analogChannelRef", channel.DatabaseId);
				// stopTime is added before startTime here, the reverse of the report helpers. If
				// the command binds by position, this order must match the placeholders in the SQL
				// text.
				command.Parameters.Add(":stopTime", maximumPeriod.StopTime);
				command.Parameters.Add(":startTime", maximumPeriod.StartTime);
			}
			else
			{
				command.CommandText = ORResources.Sql_SelectMinMaxSumDigitalChannel;
				command.Parameters.Clear();
				command.Parameters.Add(":digitalChannelRef", channel.DatabaseId);
				command.Parameters.Add(":stopTime", maximumPeriod.StopTime);
				command.Parameters.Add(":startTime", maximumPeriod.StartTime);
			}

			using (var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture })
			{
				using (var adapter = new OracleDataAdapter(command))
				{
					adapter.Fill(dataSet);
				}

				if (dataSet.Tables.Count > 0)
				{
					if (dataSet.Tables[0].Rows.Count > 0)
					{
						DataRow row = dataSet.Tables[0].Rows[0];
						// Null min or max dates mean no measurements fall inside the window,
						// giving maximumPeriod with a count of 0.
						if (row.IsNull(0) || row.IsNull(1))
							return new MeasurementSizeInfo(maximumPeriod, 0);

						var firstDate = (DateTime)row[0];
						var lastDate = (DateTime)row[1];
						var count = Convert.ToInt64(row[2], CultureInfo.InvariantCulture);

						return new MeasurementSizeInfo(new Period(firstDate, lastDate), count);
					}
				}
			}

			// Fallback for a fill with no table or no row.
			return new MeasurementSizeInfo(maximumPeriod, 0);
		}

		#endregion

		#endregion
	}
}
