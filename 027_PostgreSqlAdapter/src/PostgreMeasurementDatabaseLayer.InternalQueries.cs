using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

using Npgsql;
using NpgsqlTypes;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
	{
	///<summary>
	///Database access layer for measurement data.
	///</summary>
	internal partial class PostgreMeasurementDatabaseLayer : IMeasurementDatabaseLayer
		{
		#region Methods

		///<summary>
		///Internal version to retrieve device event records.
		///</summary>
		///<param name="config">The configuration to filter with.</param>
		///<param name="range">Opternal time range to filter with. If null the complete range will be taken.</param>
		///<param name="eventStopId">The max eventstop id to filter any result or default to filter no result only by max results.</param>
		///<param name="maxResults">Opternal max results to filter with. If null no filter by max results is applied.</param>
		///<returns>The filtered device event list.</returns>
		private DatabaseResultList<IDeviceEvent> GetDeviceEventsInternal(IConfiguration config, IPeriod range, long? eventStopId, int? maxResults)
			{
			if(config == null)
				throw new ArgumentNullException("config");
			try
				{
				using(var dbConnection = _factory.Create(true))
					{
					var conn = dbConnection.Open();
					using(var transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
						{
						using(var command = conn.CreateCommand())
							{
							command.Transaction = transaction;
							try
								{
								if(!eventStopId.HasValue && !maxResults.HasValue)
									{
									command.CommandText = PGResources.Sql_SelectDeviceEvent;
									command.Parameters.AddWithValue("@configurationRef",config.DatabaseId);
									command.Parameters.AddWithValue("@startTime", range.StartTime);
									command.Parameters.AddWithValue("@stopTime", range.StopTime);
									}
								else if(!eventStopId.HasValue)
									{
									command.CommandText = PGResources.Sql_SelectDeviceEventByMaxResult;
									command.Parameters.AddWithValue("@configurationRef", config.DatabaseId);
									command.Parameters.AddWithValue("@startTime", range.StartTime);
									command.Parameters.AddWithValue("@stopTime", range.StopTime);
									command.Parameters.AddWithValue("@maxResults", maxResults.Value);
									}
								else if(maxResults.HasValue)
									{
									command.CommandText = PGResources.Sql_SelectDeviceEventByStopId;
									command.Parameters.AddWithValue("@configurationRef", config.DatabaseId);
									command.Parameters.AddWithValue("@id", eventStopId.Value);
									command.Parameters.AddWithValue("@maxResults", maxResults.Value);
									}
								else
									{
									throw new InvalidOperationException("Not supported.");
									}
								using(var dataSet = new DataSet())
									{
									dataSet.Locale = CultureInfo.InvariantCulture;
									using(var dataAdapter = new NpgsqlDataAdapter(command))
										{
										dataAdapter.Fill(dataSet);
										}
									transaction.Commit();
									if(dataSet.Tables.Count > 0)
										{
										//Construct new result list.
										var list = new List<IDeviceEvent>();
										var integrity = true;
										foreach(DataRow row in dataSet.Tables[0].Rows)
											{
											var events = new DeviceEvent
												{
													DatabaseId = (long)row["id"],
													TimeStamp = (global::System.DateTime)row["timeStamp"],
													TimeStampOffset = new global::System.TimeSpan((long)row["timeStampOffset"]),
													SeqNumber = System.Convert.ToByte(row["seqNumber"], CultureInfo.InvariantCulture),
													EventCategory = (DeviceEventCategoryType)System.Enum.ToObject(typeof(DeviceEventCategoryType), System.Convert.ToByte(row["eventCategory"], CultureInfo.InvariantCulture)),
													EventText = row["eventText"].ToString(),
													Flags = (DeviceEventTypes)System.Enum.ToObject(typeof(DeviceEventTypes), System.Convert.ToByte(row["eventFlags"], CultureInfo.InvariantCulture)),
													UserId = row.IsNull("userId") ? null : (string)row["userId"],
													UserName = row.IsNull("userName") ? null : (string)row["userName"],
													DataIntegrity = (DataIntegrityType)System.Enum.ToObject(typeof(DataIntegrityType), System.Convert.ToByte(row["dataIntegrity"], CultureInfo.InvariantCulture))
												};
											var checksum1 = (int)row[10];
											var checksum2 = Checksum.CalculateChecksum(events);
											if(checksum1 != checksum2 || events.DataIntegrity.IsChecksumInvalid())
												{
												events.DataIntegrity = events.DataIntegrity | DataIntegrityType.ChecksumInvalid;
												integrity = false;
												}

											if(!row.IsNull(20))
												{
												var info = new AdditionalEventInfo
													{
													Flags = (short)row["flags"],
													ChannelNumber = (int)row["channelNumber"],
													StartTime = (global::System.DateTime)row["startTime"],
													StartTimeOffset = new global::System.TimeSpan((long)row["startTimeOffset"]),
													Duration = System.Convert.ToUInt32(row["duration"], CultureInfo.InvariantCulture),
													HighValue = DatabaseHelper.IntToFloat((int)row["highValue"]),
													HighValueDimension = (string)row["highValueDimension"],
													Amount = DatabaseHelper.LongToDouble((long)row["amount"]),
													AmountDimension = (string)row["amountDimension"]
													};
												checksum1 = (int)row[20];
												checksum2 = Checksum.CalculateChecksum(info);
												if(checksum1 != checksum2)
													{
													events.DataIntegrity = events.DataIntegrity | DataIntegrityType.ChecksumInvalid;
													integrity = false;
													}
												events.AdditionalEventInfo = info;
												}

											if(!row.IsNull(41))
												{
												var info = new AdditionalCalibrationInfo
													{
													DeviceTag = (string)row[21],
													SerialNumber = (string)row[22],
													DeviceName = (string)row[23],
													OrderCode = (string)row[24],
													TemperatureUnit = (CalibrationInfoUnitKeys)(int)row[25],
													Decimal = System.Convert.ToByte(row[26], CultureInfo.InvariantCulture),
													OperationHour = System.Convert.ToUInt32(row[27], CultureInfo.InvariantCulture),
													ReferenceTemperatur = DatabaseHelper.IntToFloat((int)row[28]),
													MeasuredTemperatur = DatabaseHelper.IntToFloat((int)row[29]),
													Deviation = DatabaseHelper.IntToFloat((int)row[30]),
													Uncertainty = DatabaseHelper.IntToFloat((int)row[31]),
													Adjustment = DatabaseHelper.IntToFloat((int)row[32]),
													LowerAllowedDeviationLimit = DatabaseHelper.IntToFloat((int)row[33]),
													UpperAllowedDeviationLimit = DatabaseHelper.IntToFloat((int)row[34]),
													LowerWarningValue = DatabaseHelper.IntToFloat((int)row[35]),
													UpperWarningValue = DatabaseHelper.IntToFloat((int)row[36]),
													Assessment = (CalibrationInfoAssessmentKeys)(int)row[37],
													CalibrationId = System.Convert.ToUInt32(row[38], CultureInfo.InvariantCulture),
													Status = (CalibrationInfoValueStatus)(int)row[39],
													CertificateNumber = (string)row[40],
													ExtendedOrderCode = row.IsNull(42) ? null : (string)row[42],
													EhOrderNumber = row.IsNull(43) ? null : (string)row[43],
													CustomerOrderNumber = row.IsNull(44) ? null : (string)row[44],
													BuildInCeramicReference = row.IsNull(45) ? null : (string)row[45]
													};
												checksum1 = (int)row[41];
												checksum2 = Checksum.CalculateChecksum(info);
												if(checksum1 != checksum2)
													{
													events.DataIntegrity = events.DataIntegrity | DataIntegrityType.ChecksumInvalid;
													integrity = false;
													}
												events.AdditionalCalibrationInfo = info;
												}

											list.Add(events);
											}
										return new DatabaseResultList<IDeviceEvent>(list, integrity);
										}
									}
								}
							catch(NpgsqlException exception)
								{
								transaction.Rollback();
								throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
								}
							}
						}
					}
				}
			catch(NpgsqlException exception)
				{
				throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
				}
			catch(System.InvalidOperationException exception)
				{
				throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
				}
			return new DatabaseResultList<IDeviceEvent>(new List<IDeviceEvent>(), true);
			}

		///<summary>
		///Retrieve measurement period for a given analog/digital channel and given maximum time range.
		///</summary>
		///<param name="configurationId">The configuraion database id.</param>
		///<param name="channel">Channel to use in query.</param>
		///<param name="maximumPeriod">Maximum period to query, the result is limited to this period.</param>
		///<param name="command">The command to use.</param>
		///<returns>Measurement period between minimum and maximum timestamp or default period with r minimum and maximum timestamp being default <see cref="DateTime"/> and measurement count with zero.</returns>
		private static IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId, IChannel channel, IPeriod maximumPeriod, NpgsqlCommand command)
			{
			try
				{
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.Clear();
				command.Parameters.Add(new NpgsqlParameter("configurationRef", NpgsqlDbType.Bigint));
				command.Parameters[0].Value = configurationId;
				if(channel.IsAnalog)
					{
					command.CommandText = "selectMinMaxCountAnalogChannelReport";
					command.Parameters.Add(new NpgsqlParameter("analogChannelRef", NpgsqlDbType.Bigint));
					command.Parameters[1].Value = channel.DatabaseId;
					}
				else
					{
					command.CommandText = "selectMinMaxCountDigitalChannelReport";
					command.Parameters.Add(new NpgsqlParameter("digitalChannelRef", NpgsqlDbType.Bigint));
					command.Parameters[1].Value = channel.DatabaseId;
					}
				command.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
				command.Parameters[2].Value = maximumPeriod.StartTime;
				command.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
				command.Parameters[3].Value = maximumPeriod.StopTime;
				command.Parameters.Add(new NpgsqlParameter("minTimestamp", NpgsqlDbType.Timestamp));
				command.Parameters[4].Direction = ParameterDirection.Output;
				command.Parameters.Add(new NpgsqlParameter("maxTimestamp", NpgsqlDbType.Timestamp));
				command.Parameters[5].Direction = ParameterDirection.Output;
				command.Parameters.Add(new NpgsqlParameter("totalSum", NpgsqlDbType.Bigint));
				command.Parameters[6].Direction = ParameterDirection.Output;
				command.ExecuteNonQuery();

				if(command.Parameters[4].Value == System.DBNull.Value || command.Parameters[5].Value == System.DBNull.Value)
					return new MeasurementSizeInfo(maximumPeriod, 0);

				var start = (DateTime)command.Parameters[4].Value;
				var stop = (DateTime)command.Parameters[5].Value;
				var counted = Convert.ToInt64(command.Parameters[6].Value, CultureInfo.InvariantCulture);
				return new MeasurementSizeInfo(new Period(start, stop), counted);
				}
			catch(NpgsqlException exception)
				{
				throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
				}
			}

		///<summary>
		///Retrieve measurement period for a given analog/digital channel and given maximum time range.
		///</summary>
		///<param name="configurationId">The configuraion database id.</param>
		///<param name="channel">Channel to use in query.</param>
		///<param name="maximumPeriod">Maximum period to query, the result is limited to this period.</param>
		///<param name="command">The command to use.</param>
		///<param name="analysisType">The ping pong filter to use.</param>
		///<returns>Measurement period between minimum and maximum timestamp or default period with r minimum and maximum timestamp being default <see cref="DateTime"/> and measurement count with zero.</returns>
		private static IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId, IChannel channel, IPeriod maximumPeriod, NpgsqlCommand command, AnalysisType analysisType)
			{
			try
				{
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.Clear();
				command.Parameters.Add(new NpgsqlParameter("configurationRef", NpgsqlDbType.Bigint));
				command.Parameters[0].Value = configurationId;
				if(channel.IsAnalog)
					{
					command.CommandText = "selectMinMaxCountAnalogChannelReportByAnalysisType";
					command.Parameters.Add(new NpgsqlParameter("analogChannelRef", NpgsqlDbType.Bigint));
					command.Parameters[1].Value = channel.DatabaseId;
					}
				else
					{
					command.CommandText = "selectMinMaxCountDigitalChannelReportByAnalysisType";
					command.Parameters.Add(new NpgsqlParameter("digitalChannelRef", NpgsqlDbType.Bigint));
					command.Parameters[1].Value = channel.DatabaseId;
					}
				command.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
				command.Parameters[2].Value = maximumPeriod.StartTime;
				command.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
				command.Parameters[3].Value = maximumPeriod.StopTime;
				command.Parameters.Add(new NpgsqlParameter("analysisType", NpgsqlDbType.Integer));
				command.Parameters[4].Value = (int)analysisType;
				command.Parameters.Add(new NpgsqlParameter("minTimestamp", NpgsqlDbType.Timestamp));
				command.Parameters[5].Direction = ParameterDirection.Output;
				command.Parameters.Add(new NpgsqlParameter("maxTimestamp", NpgsqlDbType.Timestamp));
				command.Parameters[6].Direction = ParameterDirection.Output;
				command.Parameters.Add(new NpgsqlParameter("totalSum", NpgsqlDbType.Bigint));
				command.Parameters[7].Direction = ParameterDirection.Output;
				command.ExecuteNonQuery();

				if(command.Parameters[5].Value == System.DBNull.Value || command.Parameters[6].Value == System.DBNull.Value)
					return new MeasurementSizeInfo(maximumPeriod, 0);

				var start = (DateTime)command.Parameters[5].Value;
				var stop = (DateTime)command.Parameters[6].Value;
				var counted = Convert.ToInt64(command.Parameters[7].Value, CultureInfo.InvariantCulture);
				return new MeasurementSizeInfo(new Period(start, stop), counted);
				}
			catch(NpgsqlException exception)
				{
				throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
				}
			}

		///<summary>
		///Retrieve measurement period for a given analog/digital channel and given maximum time range.
		///</summary>
		///<param name="channel">Channel to use in query.</param>
		///<param name="maximumPeriod">Maximum period to query, the result is limited to this period.</param>
		///<param name="command">The command to use.</param>
		///<returns>Measurement period between minimum and maximum timestamp or default period with minimum and maximum timestamp being default <see cref="DateTime"/> and measurement count with zero.</returns>
		private static IMeasurementSizeInfo GetAvailableMeasurementsPeriod(IChannel channel, IPeriod maximumPeriod, NpgsqlCommand command)
			{
			///Method to retrieve measurement period of a given channel and maximum period.
			try
				{
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.Clear();
				if(channel.IsAnalog)
					{
					command.CommandText = "selectMinMaxSumAnalogChannel";
					command.Parameters.Add(new NpgsqlParameter("analogChannelRef", NpgsqlDbType.Bigint));
					command.Parameters[0].Value = channel.DatabaseId;
					}
				else
					{
					command.CommandText = "selectMinMaxSumDigitalChannel";
					command.Parameters.Add(new NpgsqlParameter("digitalChannelRef", NpgsqlDbType.Bigint));
					command.Parameters[0].Value = channel.DatabaseId;
					}
				command.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
				command.Parameters[1].Value = maximumPeriod.StartTime;
				command.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
				command.Parameters[2].Value = maximumPeriod.StopTime;
				command.Parameters.Add(new NpgsqlParameter("minTimestamp", NpgsqlDbType.Timestamp));
				command.Parameters[3].Direction = ParameterDirection.Output;
				command.Parameters.Add(new NpgsqlParameter("maxTimestamp", NpgsqlDbType.Timestamp));
				command.Parameters[4].Direction = ParameterDirection.Output;
				command.Parameters.Add(new NpgsqlParameter("totalSum", NpgsqlDbType.Bigint));
				command.Parameters[5].Direction = ParameterDirection.Output;
				//Retrieve data.
				command.ExecuteNonQuery();

				if(command.Parameters[3].Value == DBNull.Value || command.Parameters[4].Value == DBNull.Value)
					return new MeasurementSizeInfo(maximumPeriod, 0);
				var start = (DateTime)command.Parameters[3].Value;
				var stop = (DateTime)command.Parameters[4].Value;
				var count = Convert.ToInt64(command.Parameters[5].Value, CultureInfo.InvariantCulture);
				return new MeasurementSizeInfo(new Period(start, stop), count);
				}
			catch(NpgsqlException exception)
				{
				throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
				}
			}

		///<summary>
		///Retrieve measurement range for a given analog/digital channel and given maximum time range.
		///</summary>
		///<param name="channel">Channel to use in query.</param>
		///<param name="maximumPeriod">Maximum period to query, the result is limited to this period.</param>
		///<param name="command">The command to use.</param>
		///<returns>Measurement range between minimum and maximum timestamp or default period with minimum and maximum timestamp being default <see cref="DateTime"/> if there is no measurement.</returns>
		private static IMeasurementRangeInfo GetAvailableMeasurementsRange(IChannel channel, IPeriod maximumPeriod, NpgsqlCommand command)
			{
			///Method to retrieve measurement range of a given channel and maximum period.
			try
				{
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.Clear();
				if(channel.IsAnalog)
					{
					command.CommandText = "selectMinMaxAnalogChannel";
					command.Parameters.Add(new NpgsqlParameter("analogChannelRef", NpgsqlDbType.Bigint));
					command.Parameters[0].Value = channel.DatabaseId;
					}
				else
					{
					command.CommandText = "selectMinMaxDigitalChannel";
					command.Parameters.Add(new NpgsqlParameter("digitalChannelRef", NpgsqlDbType.Bigint));
					command.Parameters[0].Value = channel.DatabaseId;
					}
				command.Parameters.Add(new NpgsqlParameter("startTime", NpgsqlDbType.Timestamp));
				command.Parameters[1].Value = maximumPeriod.StartTime;
				command.Parameters.Add(new NpgsqlParameter("stopTime", NpgsqlDbType.Timestamp));
				command.Parameters[2].Value = maximumPeriod.StopTime;
				command.Parameters.Add(new NpgsqlParameter("minTimestamp", NpgsqlDbType.Timestamp));
				command.Parameters[3].Direction = ParameterDirection.Output;
				command.Parameters.Add(new NpgsqlParameter("maxTimestamp", NpgsqlDbType.Timestamp));
				command.Parameters[4].Direction = ParameterDirection.Output;
				//Retrieve data.
				command.ExecuteNonQuery();

				if(command.Parameters[3].Value == DBNull.Value || command.Parameters[4].Value == DBNull.Value)
					return new MeasurementRangeInfo(maximumPeriod, false);
				var start = (DateTime)command.Parameters[3].Value;
				var stop = (DateTime)command.Parameters[4].Value;
				return new MeasurementRangeInfo(new Period(start, stop), true);
				}
			catch(NpgsqlException exception)
				{
				throw new DatabaseException(PGResources.Txt_DatabaseError, exception);
				}
			}

		#endregion
		}
	}
