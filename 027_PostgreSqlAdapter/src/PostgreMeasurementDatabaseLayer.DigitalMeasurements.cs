using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Npgsql;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
	/// <summary>
	/// Implements the GenericAdapter specific methods for measurements.
	/// </summary>
	internal partial class PostgreMeasurementDatabaseLayer : IMeasurementDatabaseLayer
	{
		#region Implementation of IMeasurementDatabaseLayer

		/// <summary>
		/// Gets the specified period of measurements of the given digital channel as <see cref="Digital.DigitalMeasurement"/>.
		/// </summary>
		/// <param name="channel">Channel this measurements should be retrieved for.</param>
		/// <param name="period">Period the measurements should be retrieved in.</param>
		/// <param name="decoder">Decoder used to decode the retrieved blobs.</param>
		/// <returns>Retrieved measurements.</returns>
		/// <exception cref="DatabaseException">Thrown when an error occurs reading the measurements.</exception>
		public DatabaseResultList<IDigitalMeasurement> GetDigitalMeasurements(IChannel channel, IPeriod period, IBlobDecoder decoder)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");
			if (period == null)
				throw new ArgumentNullException("period");
			if (decoder == null)
				throw new ArgumentNullException("decoder");

			using (var dbProvider = _factory.Create(true))
			{
				try
				{
					// Open connection to database.
					NpgsqlConnection connection = dbProvider.Open();

					// Start transaction.
					using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
					{
						using (NpgsqlCommand command = connection.CreateCommand())
						{
							command.Transaction = transaction;
							try
							{
								// Build query.
								command.CommandText = PGResources.Sql_SelectDigitalValues;
								command.CommandType = CommandType.Text;

								command.Parameters.Add(new NpgsqlParameter("@digitalChannelRef", NpgsqlTypes.NpgsqlDbType.Bigint));
								command.Parameters[0].Value = channel.DatabaseId;

								command.Parameters.Add(new NpgsqlParameter("@startTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
								command.Parameters[1].Value = period.StartTime;

								command.Parameters.Add(new NpgsqlParameter("@stopTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
								command.Parameters[2].Value = period.StopTime;

								// Retrieve values.
								using (var dataSet = new DataSet())
								{
									dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
									using (var dataAdapter = new NpgsqlDataAdapter(command))
									{
										dataAdapter.Fill(dataSet);
									}
									transaction.Commit();
		
									if (dataSet.Tables.Count > 0)
									{
										// Convert blobs back to measurements.
										var blobs = new List<IBlob>();
										bool checksumIsCorrect = true;
	
										var measurements = new List<IDigitalMeasurement>();
										foreach (DataRow row in dataSet.Tables[0].Rows)
										{
											DateTime startTime = (DateTime) row["startTime"];
											var startTimeOffset = new TimeSpan((long) row["startTimeOffset"]);
											DateTime stopTime = (DateTime) row["stopTime"];
											var stopTimeOffset = new TimeSpan((long) row["stopTimeOffset"]);
											var blobPeriod = new Period(startTime, startTimeOffset, stopTime, stopTimeOffset);
											int valueCount = (int) row["valueCount"];
											var blobValues = (byte[]) row["value"];
											var blob = new Blob(blobPeriod, blobValues, valueCount);
											int blobCrc = (int) row["crc"];
											int calculatedCrc = Checksum.CalculateChecksum(blob);

											if (blobCrc != calculatedCrc)
											{
												checksumIsCorrect = false;
												decoder.Decode(blobs, period, false);
												measurements.AddRange(decoder.DigitalMeasurements);
												blobs.Clear();
												decoder.Decode(blob, period, false);
												foreach (IDigitalMeasurement d in decoder.DigitalMeasurements)
													d.MeasurementType |= MeasurementType.ManipulatedChecksum;
												measurements.AddRange(decoder.DigitalMeasurements);
											}
											else
												blobs.Add(blob);
										}
										decoder.Decode(blobs, period, false);
										measurements.AddRange(decoder.DigitalMeasurements);

										return new DatabaseResultList<IDigitalMeasurement>(measurements, checksumIsCorrect && !decoder.ContainsManipulatedData);
									}
									return new DatabaseResultList<IDigitalMeasurement>(new List<IDigitalMeasurement>(), true);
								}
							}
							catch (InvalidCastException e)
							{
								transaction.Rollback();
								throw new DatabaseException(PGResources.Txt_DatabaseError, e);
							}
							catch (NpgsqlException e)
							{
								transaction.Rollback();
								throw new DatabaseException(PGResources.Txt_DatabaseError, e);
							}
							catch (DataException e)
							{
								transaction.Rollback();
								throw new DatabaseException(PGResources.Txt_DatabaseError, e);
							}
							catch (Exception e)
							{
								transaction.Rollback();
								throw new DatabaseException(PGResources.Txt_DatabaseError, e);
							}
						}
					}
				}
				catch (NpgsqlException e)
				{
					throw new DatabaseException(PGResources.Txt_DatabaseError, e);
				}
				catch (InvalidOperationException e)
				{
					throw new DatabaseException(PGResources.Txt_DatabaseError, e);
				}
			}
		}

		/// <summary>
		/// Gets the specified number of measurements of the given digital channel as <see cref="Digital.DigitalMeasurement"/>.<para/>
		/// The least measurements is returned starting from the period's <see cref="IPeriod.StartTime">start time</see>.
		/// </summary>
		/// <param name="channel">Channel this measurements should be retrieved for.</param>
		/// <param name="period">Period the measurements should be retrieved in.</param>
		/// <param name="maxResults">Maximum number of measurements that should be retrieved.</param>
		/// <returns>Retrieved measurements.</returns>
		/// <exception cref="DatabaseException">Error reading the measurements.</exception>
		public DatabaseResultList<IDigitalMeasurement> GetDigitalMeasurements(
			IChannel channel, IPeriod period, int maxResults)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");

			if (period == null)
				throw new ArgumentNullException("period");

			var decoder = new BlobDecoder();

			using (DatabaseConnection<NpgsqlConnection> dbProvider = _factory.Create(true))
			{
				try
				{
					// Open connection to database.
					NpgsqlConnection connection = dbProvider.Open();
					using (NpgsqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
					{
						using (NpgsqlCommand command = connection.CreateCommand())
						{
							command.Transaction = transaction;
							try
							{
								//Build query.
								command.CommandText = PGResources.Sql_SelectDigitalValues;
								command.CommandType = CommandType.Text;

								command.Parameters.Add(new NpgsqlParameter("@digitalChannelRef", NpgsqlTypes.NpgsqlDbType.Bigint));
								command.Parameters[0].Value = channel.DatabaseId;

								command.Parameters.Add(new NpgsqlParameter("@startTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
								command.Parameters[1].Value = period.StartTime;

								command.Parameters.Add(new NpgsqlParameter("@stopTime", NpgsqlTypes.NpgsqlDbType.Timestamp));
								command.Parameters[2].Value = period.StopTime;

								// Retrieve blobs.
								var blobs = new List<IBlob>();
								var measurements = new List<IDigitalMeasurement>();
								bool checksumIsCorrect = true;

								using (NpgsqlDataReader reader = command.ExecuteReader())
								{
									int sum = 0;
									int i = 0;
									while (reader.Read())
									{
										// Create blob.
										DateTime startTime = reader.GetDateTime(reader.GetOrdinal("startTime"));
										var startTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("startTimeOffset")));
										DateTime stopTime = reader.GetDateTime(reader.GetOrdinal("stopTime"));
										var stopTimeOffset = new TimeSpan(reader.GetInt64(reader.GetOrdinal("stopTimeOffset")));

										var blobPeriod = new Period(startTime, startTimeOffset, stopTime, stopTimeOffset);
										int valueCount = reader.GetInt32(reader.GetOrdinal("valueCount"));

										var blobContent = (byte[]) reader.GetValue(reader.GetOrdinal("value"));
										var blob = new Blob(blobPeriod, blobContent, valueCount);

										i++;
										int blobChecksum = reader.GetInt32(reader.GetOrdinal("crc"));
										int calculatedChecksum = Checksum.CalculateChecksum(blob);

										if (blobChecksum != calculatedChecksum)
										{
											checksumIsCorrect = false;
											decoder.Decode(blobs, period, false);
											measurements.AddRange(decoder.DigitalMeasurements);
											blobs.Clear();
											decoder.Decode(blob, period, false);

											foreach (IDigitalMeasurement d in decoder.DigitalMeasurements)
												d.MeasurementType |= MeasurementType.ManipulatedChecksum;
											measurements.AddRange(decoder.DigitalMeasurements);
										}
										else
											blobs.Add(blob);

										if (i > 1)
										{
											sum += valueCount;
										}

										if (sum > maxResults)
											break;
									}
								}

								// Convert blobs back to measurements.
								decoder.Decode(blobs, period, false);
								measurements.AddRange(decoder.DigitalMeasurements);

								if (measurements.Count > maxResults)
									measurements.RemoveRange(maxResults, measurements.Count - maxResults);

								return new DatabaseResultList<IDigitalMeasurement>(measurements,
																				   checksumIsCorrect &&
																				   !decoder.ContainsManipulatedData);
							}
							catch (InvalidCastException e)
							{
								transaction.Rollback();
								throw new DatabaseException(PGResources.Txt_DatabaseError, e);
							}
							catch (NpgsqlException e)
							{
								transaction.Rollback();
								throw new DatabaseException(PGResources.Txt_DatabaseError, e);
							}
							catch (DataException e)
							{
								transaction.Rollback();
								throw new DatabaseException(PGResources.Txt_DatabaseError, e);
							}
							catch (Exception e)
							{
								transaction.Rollback();
								throw new DatabaseException(PGResources.Txt_DatabaseError, e);
							}
						}
					}
				}
				catch (NpgsqlException e)
				{
					throw new DatabaseException(PGResources.Txt_DatabaseError, e);
				}
				catch (InvalidOperationException e)
				{
					throw new DatabaseException(PGResources.Txt_DatabaseError, e);
				}
			}
		}

		///<summary>Returns the maximum available time range of measurements for the given channel within the given period.</summary>
		///<param name="channel">The channel the measurements must belong to.</param>
		///<param name="maximumPeriod">The maximum period that should be returned.</param>
		///<returns>The time range of measurements for the given channel and within the given period.</returns>
		///<exception cref="DatabaseException">Thrown when an error occurs accessing the database.</exception>
		public IMeasurementSizeInfo GetAvailableMeasurementsPeriod(IChannel channel, IPeriod maximumPeriod)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");
			if (maximumPeriod == null)
				throw new ArgumentNullException("maximumPeriod");

			// Get technical limits.
			IMeasurementSizeInfo limits;
			using (DatabaseConnection<NpgsqlConnection> dbProvider = _factory.Create(true))
			{
				try
				{
					NpgsqlConnection connection = dbProvider.Open();
					using (NpgsqlCommand command = connection.CreateCommand())
					{
						limits = GetAvailableMeasurementsPeriod(channel, maximumPeriod, command);
					}
				}
				catch (NpgsqlException e)
				{
					throw new DatabaseException(PGResources.Txt_DatabaseError, e);
				}
			}
			if (limits == null) return null;

			// Some database exists and the period it contains overlaps the maximum period.
			if (limits.MeasurementCount > 0 && limits.MeasurementRange.StartTime < maximumPeriod.StartTime &&
				   limits.MeasurementRange.StopTime > maximumPeriod.StopTime)
			{
				// Stop time of first measurement blob is before the passed maximum period.
				// Retrieve measurements in maximum period to see if any match.
				var decoder = new BlobDecoder();

				if (channel.IsAnalog)
				{
					DatabaseResultList<IAnalogMeasurement> measurements = GetAnalogMeasurements(channel, maximumPeriod, decoder);
					IList<IAnalogMeasurement> lst = measurements.Results;
					if (lst.Count > 0)
					{
						IPeriod period = new Period(lst[0].Timestamp, lst[lst.Count - 1].Timestamp);
						return new MeasurementSizeInfo(period, lst.Count);
					}
					return new MeasurementSizeInfo(maximumPeriod, lst.Count);
				}

				// Digital channel.
				DatabaseResultList<IDigitalMeasurement> digitalMeasurements = GetDigitalMeasurements(channel, maximumPeriod, decoder);
				IList<IDigitalMeasurement> measures = digitalMeasurements.Results;
				if (measures.Count > 0)
				{
					IPeriod period = new Period(measures[0].Timestamp, measures[measures.Count - 1].Timestamp);
					return new MeasurementSizeInfo(period, measures.Count);
				}
				return new MeasurementSizeInfo(maximumPeriod, digitalMeasurements.Results.Count);
			}

			// Just return the technical limits.
			IPeriod measurementRange = limits.MeasurementRange;
			if (measurementRange.StartTime < maximumPeriod.StartTime) measurementRange.StartTime = maximumPeriod.StartTime;
			if (measurementRange.StopTime > maximumPeriod.StopTime) measurementRange.StopTime = maximumPeriod.StopTime;
			return new MeasurementSizeInfo(measurementRange, limits.MeasurementCount);
		}

		///<summary>Returns the maximum available time range of measurements for the given channel within the given period.</summary>
		///<param name="channel">The channel the measurements must belong to.</param>
		///<param name="maximumPeriod">The maximum period that should be returned.</param>
		///<returns>The time range of the measurements of the given channel and within the given maximum period.</returns>
		///<exception cref="DatabaseException">Thrown when an error occurs accessing the database.</exception>
		public IMeasurementRangeInfo GetAvailableMeasurementsRange(IChannel channel, IPeriod maximumPeriod)
		{
			if (channel == null)
				throw new ArgumentNullException("channel");
			if (maximumPeriod == null)
				throw new ArgumentNullException("maximumPeriod");

			// Get technical limits.
			IMeasurementRangeInfo limits;
			using (DatabaseConnection<NpgsqlConnection> dbProvider = _factory.Create(true))
			{
				try
				{
					NpgsqlConnection connection = dbProvider.Open();
					using (NpgsqlCommand command = connection.CreateCommand())
					{
						limits = GetAvailableMeasurementsRange(channel, maximumPeriod, command);
					}
				}
				catch (NpgsqlException e)
				{
					throw new DatabaseException(PGResources.Txt_DatabaseError, e);
				}
			}
			if (limits == null) return null;

			// Some database exists and the period it contains overlaps the maximum period.
			if (limits.DatabaseContainsMeasurements && limits.MeasurementRange.StartTime < maximumPeriod.StartTime &&
				   limits.MeasurementRange.StopTime > maximumPeriod.StopTime)
			{
				// Stop time of first measurement blob is before the passed maximum period.
				// Retrieve measurements in maximum period to see if any match.
				var decoder = new BlobDecoder();

				if (channel.IsAnalog)
				{
					DatabaseResultList<IAnalogMeasurement> measurements = GetAnalogMeasurements(channel, maximumPeriod, decoder);
					IList<IAnalogMeasurement> lst = measurements.Results;
					if (lst.Count > 0)
					{
						IPeriod period = new Period(lst[0].Timestamp, lst[lst.Count - 1].Timestamp);
						return new MeasurementRangeInfo(period, true);
					}
					return new MeasurementRangeInfo(maximumPeriod, true);
				}

				// Digital channel.
				DatabaseResultList<IDigitalMeasurement> measurements2 = GetDigitalMeasurements(channel, maximumPeriod, decoder);
				IList<IDigitalMeasurement> lst2 = measurements2.Results;
				if (lst2.Count > 0)
				{
					IPeriod period = new Period(lst2[0].Timestamp, lst2[lst2.Count - 1].Timestamp);
					return new MeasurementRangeInfo(period, true);
				}
				return new MeasurementRangeInfo(maximumPeriod, true);
			}

			// Just return the technical limits.
			IPeriod measurementRange = limits.MeasurementRange;
			if (measurementRange.StartTime < maximumPeriod.StartTime) measurementRange.StartTime = maximumPeriod.StartTime;
			if (measurementRange.StopTime > maximumPeriod.StopTime) measurementRange.StopTime = maximumPeriod.StopTime;
			return new MeasurementRangeInfo(measurementRange, limits.DatabaseContainsMeasurements);
		}

		#endregion

		///<summary>Returns the maximum available time range of reports for the given channel within the given period.</summary>
		///<param name="configurationId"> configurationId of the report to get the period for.</param>
		///<param name="channel">The channel the reports must belong to.</param>
		///<param name="maximumPeriod">The maximum period that should be returned.</param>
		///<returns>The time range of reports for the given channel and within the given period.</returns>
		///<exception cref="DatabaseException">Thrown when an error occurs accessing the database.</exception>
		[SuppressMessage("Microsoft.Security", "CA2100")]
		public IMeasurementSizeInfo GetAvailableReportsPeriod(long configurationId, IChannel channel, IPeriod maximumPeriod)
		{
			// Get technical limits.
			using (DatabaseConnection<NpgsqlConnection> dbProvider = _factory.Create(true))
			{
				try
				{
					NpgsqlConnection connection = dbProvider.Open();
					using (NpgsqlCommand command = connection.CreateCommand())
					{
						return GetAvailableReportsPeriod(configurationId, channel, maximumPeriod, command);
					}
				}
				catch (NpgsqlException e)
				{
					throw new DatabaseException(PGResources.Txt_DatabaseError, e);
				}
			}
		}
	}
}
