/*
 * Holds business entities for calibration data and the helpers that move them between storage,
 * streams and measurement lists. An export-history record maps to one table row through
 * per-database query attributes and can be rebuilt from parallel name and value arrays. A
 * calibration-info record is written and read both through runtime serialization and through a
 * versioned BinaryWriter layout, and each writer must keep the same field order as its reader. A
 * blob decoder turns raw byte blobs into analog or digital measurements on first access, keeping
 * only points inside a time window and dropping points spaced closer than a minimum distance. A
 * connection factory hands out wrapped database connections that report their opening and disposal
 * back to it, so it can count open connections and switch to another connection source after a
 * failed open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
	// Each named query is given once per database key, so Select by device, Insert, Update and
	// Delete resolve to SQL Server, PostgreSQL or Oracle text. The Oracle variants use a shorter
	// table name and colon parameters. Every Insert yields the generated id, through RETURNING,
	// SCOPE_IDENTITY() or the sequence's CURRVAL. Params lists, separated by semicolons, the
	// placeholders each query binds.
	[AutomaticQuery(Name = "SelectByDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT * FROM \"AutomaticCertificationExportHistory\" WHERE \"deviceId\"=@deviceId;", Params = "deviceId")]
	[AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete, Query = "DELETE FROM \"AutomaticCertExHistory\" WHERE \"AutomaticCertExHistory\".id=:id", Params = "id")]
	[AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Update, Query = "UPDATE \"AutomaticCertificationExportHistory\" SET \"deviceId\"= @deviceId, \"lastExportedCalibId\"=@lastExportedCalibId WHERE \"id\"=@id;", Params = "deviceId;lastExportedCalibId;id")]
	[AutomaticQuery(Name = "SelectByDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT * FROM \"AutomaticCertificationExportHistory\" WHERE \"deviceId\"=@deviceId;", Params = "deviceId")]
	[AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert, Query = "INSERT INTO \"AutomaticCertificationExportHistory\" (\"deviceId\", \"lastExportedCalibId\") VALUES (@deviceId, @lastExportedCalibId)RETURNING \"id\";", Params = "deviceId;lastExportedCalibId")]
	[AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete, Query = "DELETE FROM \"AutomaticCertificationExportHistory\" WHERE \"id\"=@id;", Params = "id")]
	[AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Update, Query = "UPDATE \"AutomaticCertificationExportHistory\" SET \"deviceId\"= @deviceId, \"lastExportedCalibId\"=@lastExportedCalibId WHERE \"id\"=@id;", Params = "deviceId;lastExportedCalibId;id")]
	[AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert, Query = "INSERT INTO \"AutomaticCertificationExportHistory\" (\"deviceId\", \"lastExportedCalibId\") VALUES (@deviceId, @lastExportedCalibId)  ; SELECT SCOPE_IDENTITY();", Params = "deviceId;lastExportedCalibId")]
	[AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete, Query = "DELETE FROM \"AutomaticCertificationExportHistory\" WHERE \"id\"=@id;", Params = "id")]
	[AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Update, Query = "UPDATE \"AutomaticCertExHistory\" SET deviceId=:deviceId, lastExportedCalibId=:lastExportedCalibId WHERE \"AutomaticCertExHistory\".id=:id", Params = "deviceId;lastExportedCalibId;id")]
	[AutomaticQuery(Name = "SelectByDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT s.id, s.deviceId, s.lastExportedCalibId FROM \"AutomaticCertExHistory\" s WHERE s.deviceId=:deviceId", Params = "deviceId")]
	[AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert, Query = "BEGIN INSERT INTO \"AutomaticCertExHistory\" (id, deviceId, lastExportedCalibId) VALUES (automaticcerthjob_seq.NEXTVAL, :deviceId, :lastExportedCalibId); SELECT automaticcerthjob_seq.CURRVAL INTO :1 FROM DUAL; END;", Params = "deviceId;lastExportedCalibId;id")]
	public sealed class AutomaticCertificationExportHistory : IAutomaticCertificationExportHistory, IAutomaticEntity
	{
		// Shared logger instance, used by the array constructor to report bad input.
		private readonly EventLogger logger = EventLogger.Instance;

		[AutomaticField(Name = "id", IsAuto = true, Alias = "hostStateId", DbType = DbType.Int64, IsKey = true)]
		public long Id { get; set; }

		[AutomaticField(Name = "deviceId", DbType = DbType.Int64)]
		public long DeviceId { get; set; }

		[AutomaticField(Name = "lastExportedCalibId", DbType = DbType.Int64)]
		public long LastExportedCalibrationId { get; set; }

		// A new instance has DeviceId -1, while Id and LastExportedCalibrationId stay 0.
		public AutomaticCertificationExportHistory()
		{
			DeviceId = -1L;
		}

		// Expects exactly two arguments: an array of column names and an object array of the same
		// length holding their values. Any other shape throws an ArgumentException that is logged
		// as fatal. Names match case-insensitively through ToLower, and unknown names are ignored.
		// Values boxed as decimal are converted; any other value is unboxed directly as long.
		public AutomaticCertificationExportHistory(params object[] objs)
		{
			if (objs == null || objs.Length != 2 || !(objs[0] is string[]) || !(objs[1] is object[]) || ((string[])objs[0]).Length != ((object[])objs[1]).Length)
			{
				throw logger.Fatal(new ArgumentException("Can't initialize AutomaticCertificationExportHistory! Invalid arguments"));
			}
			try
			{
				for (int i = 0; i < ((string[])objs[0]).Length; i++)
				{
					switch (((string[])objs[0])[i].ToLower())
					{
					// Example: names {"ID","deviceId"} with values {5m, 7L} give Id 5 through
					// Convert.ToInt64 and DeviceId 7 through unboxing.
					case "id":
						if (((object[])objs[1])[i] is decimal)
						{
							Id = Convert.ToInt64((decimal)((object[])objs[1])[i]);
						}
						else
						{
							Id = (long)((object[])objs[1])[i];
						}
						break;
					case "deviceid":
						if (((object[])objs[1])[i] is decimal)
						{
							DeviceId = Convert.ToInt64((decimal)((object[])objs[1])[i]);
						}
						else
						{
							DeviceId = (long)((object[])objs[1])[i];
						}
						break;
					case "lastexportedcalibid":
						if (((object[])objs[1])[i] is decimal)
						{
							LastExportedCalibrationId = Convert.ToInt64((decimal)((object[])objs[1])[i]);
						}
						else
						{
							LastExportedCalibrationId = (long)((object[])objs[1])[i];
						}
						break;
					}
				}
			}
			catch (Exception exception)
			{
				// A value that can't be unboxed as long, such as a boxed int, ends up here. It is
				// logged and not rethrown, so the object keeps whatever fields were set before the
				// failure.
				logger.Fatal(exception, "AutomaticCertificationExportHistory Error while initialization!");
			}
		}

		// Equality covers DeviceId and LastExportedCalibrationId only, so two records with
		// different Id but the same device and calibration compare equal.
		public bool Equals(IAutomaticCertificationExportHistory other)
		{
			if (other == null)
			{
				return false;
			}
			if (DeviceId != other.DeviceId)
			{
				return false;
			}
			if (LastExportedCalibrationId != other.LastExportedCalibrationId)
			{
				return false;
			}
			return true;
		}
	}
}
namespace Jalvirio.Fdm.Common.BusinessEntities
{
	/// <summary>
	/// Minimal entity carrying only a database id and an integrity state.
	/// </summary>
	public class BusinessEntity : IBusinessEntity
	{
		public long DatabaseId { get; set; }

		public DataIntegrityType DataIntegrity { get; set; }
	}
	[Serializable]
	public class AdditionalCalibrationInfo : IAdditionalCalibrationInfo, IEquatable<IAdditionalCalibrationInfo>, IBinaryDataAccess, IBusinessEntity, ISerializable
	{
		/// <summary>
		/// Written first by both GetObjectData and WriteBinaryData. Both readers treat version 0 as
		/// the layout without the four trailing order and reference strings, so raising this value
		/// needs matching branches in both readers.
		/// </summary>
		private const byte FDM_VERSION_NUMBER = 1;

		public long DatabaseId { get; set; }

		public DataIntegrityType DataIntegrity { get; set; }

		public string DeviceTag { get; set; }

		public string SerialNumber { get; set; }

		public string DeviceName { get; set; }

		public string OrderCode { get; set; }

		public CalibrationInfoUnitKeys TemperatureUnit { get; set; }

		public byte Decimal { get; set; }

		public uint OperationHour { get; set; }

		public float ReferenceTemperatur { get; set; }

		public float MeasuredTemperatur { get; set; }

		public float Deviation { get; set; }

		public float Uncertainty { get; set; }

		public float Adjustment { get; set; }

		public float LowerAllowedDeviationLimit { get; set; }

		public float UpperAllowedDeviationLimit { get; set; }

		public float LowerWarningValue { get; set; }

		public float UpperWarningValue { get; set; }

		public CalibrationInfoAssessmentKeys Assessment { get; set; }

		public uint CalibrationId { get; set; }

		public CalibrationInfoValueStatus Status { get; set; }

		public string CertificateNumber { get; set; }

		public string ExtendedOrderCode { get; set; }

		public string EhOrderNumber { get; set; }

		public string CustomerOrderNumber { get; set; }

		public string BuildInCeramicReference { get; set; }

		public uint CurrentOperationHour { get; set; }

		public DateTime CreateTime { get; set; }

		public AdditionalCalibrationInfo()
		{
		}

		/// <summary>
		/// Reads each field by its key name. The two deviation limits are stored under the keys
		/// LowerAlarmLimit and UpperAlarmLimit, so those keys must stay in step with GetObjectData.
		/// Data tagged version 0 leaves the four newer strings null.
		/// </summary>
		protected AdditionalCalibrationInfo(SerializationInfo info, StreamingContext context)
		{
			byte version = info.GetByte("FdmVersionNumber");
			DeviceTag = info.GetString("DeviceTag");
			SerialNumber = info.GetString("SerialNumber");
			DeviceName = info.GetString("DeviceName");
			OrderCode = info.GetString("OrderCode");
			TemperatureUnit = (CalibrationInfoUnitKeys)info.GetInt32("TemperatureUnit");
			Decimal = info.GetByte("Decimal");
			OperationHour = info.GetUInt32("OperationHour");
			ReferenceTemperatur = info.GetSingle("ReferenceTemperatur");
			MeasuredTemperatur = info.GetSingle("MeasuredTemperatur");
			Deviation = info.GetSingle("Deviation");
			Uncertainty = info.GetSingle("Uncertainty");
			Adjustment = info.GetSingle("Adjustment");
			LowerAllowedDeviationLimit = info.GetSingle("LowerAlarmLimit");
			UpperAllowedDeviationLimit = info.GetSingle("UpperAlarmLimit");
			LowerWarningValue = info.GetSingle("LowerWarningValue");
			UpperWarningValue = info.GetSingle("UpperWarningValue");
			Assessment = (CalibrationInfoAssessmentKeys)info.GetInt32("Assessment");
			CalibrationId = info.GetUInt32("CalibrationId");
			Status = (CalibrationInfoValueStatus)info.GetInt32("Status");
			CertificateNumber = info.GetString("CertificateNumber");
			if (version > 0)
			{
				ExtendedOrderCode = info.GetString("ExtendedOrderCode");
				EhOrderNumber = info.GetString("EhOrderNumber");
				CustomerOrderNumber = info.GetString("CustomerOrderNumber");
				BuildInCeramicReference = info.GetString("BuildInCeramicReference");
			}
		}

		/// <summary>
		/// Stores the fields under fixed key names, with enums as int. The data is always tagged
		/// with the current version, so the four trailing strings are always written. DatabaseId,
		/// DataIntegrity, CurrentOperationHour and CreateTime are not stored.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
			info.AddValue("DeviceTag", DeviceTag);
			info.AddValue("SerialNumber", SerialNumber);
			info.AddValue("DeviceName", DeviceName);
			info.AddValue("OrderCode", OrderCode);
			info.AddValue("TemperatureUnit", (int)TemperatureUnit);
			info.AddValue("Decimal", Decimal);
			info.AddValue("OperationHour", OperationHour);
			info.AddValue("ReferenceTemperatur", ReferenceTemperatur);
			info.AddValue("MeasuredTemperatur", MeasuredTemperatur);
			info.AddValue("Deviation", Deviation);
			info.AddValue("Uncertainty", Uncertainty);
			info.AddValue("Adjustment", Adjustment);
			info.AddValue("LowerAlarmLimit", LowerAllowedDeviationLimit);
			info.AddValue("UpperAlarmLimit", UpperAllowedDeviationLimit);
			info.AddValue("LowerWarningValue", LowerWarningValue);
			info.AddValue("UpperWarningValue", UpperWarningValue);
			info.AddValue("Assessment", (int)Assessment);
			info.AddValue("CalibrationId", CalibrationId);
			info.AddValue("Status", (int)Status);
			info.AddValue("CertificateNumber", CertificateNumber);
			info.AddValue("ExtendedOrderCode", ExtendedOrderCode);
			info.AddValue("EhOrderNumber", EhOrderNumber);
			info.AddValue("CustomerOrderNumber", CustomerOrderNumber);
			info.AddValue("BuildInCeramicReference", BuildInCeramicReference);
		}

		/// <summary>
		/// Compares field by field and returns false at the first difference. Strings compare by
		/// value, with null equal only to null, while enums and integers compare exactly.
		/// DatabaseId, DataIntegrity, CurrentOperationHour and CreateTime are not compared.
		/// </summary>
		public bool Equals(IAdditionalCalibrationInfo other)
		{
			if (other == null)
			{
				return false;
			}
			if (DeviceTag == null)
			{
				if (other.DeviceTag != null)
				{
					return false;
				}
			}
			else if (!DeviceTag.Equals(other.DeviceTag))
			{
				return false;
			}
			if (SerialNumber == null)
			{
				if (other.SerialNumber != null)
				{
					return false;
				}
			}
			else if (!SerialNumber.Equals(other.SerialNumber))
			{
				return false;
			}
			if (DeviceName == null)
			{
				if (other.DeviceName != null)
				{
					return false;
				}
			}
			else if (!DeviceName.Equals(other.DeviceName))
			{
				return false;
			}
			if ((OrderCode == null && other.OrderCode != null) || (OrderCode != null && !OrderCode.Equals(other.OrderCode)))
			{
				return false;
			}
			if (TemperatureUnit != other.TemperatureUnit)
			{
				return false;
			}
			if (Decimal != other.Decimal)
			{
				return false;
			}
			if (OperationHour != other.OperationHour)
			{
				return false;
			}
			// A float field counts as equal only when the difference is below a tiny threshold, so
			// in practice only identical values pass. If either value is NaN, the >= test is false
			// and that field does not cause inequality.
			if (Math.Abs(ReferenceTemperatur - other.ReferenceTemperatur) >= 1.1754944e-38f)
			{
				return false;
			}
			if (Math.Abs(MeasuredTemperatur - other.MeasuredTemperatur) >= 1.1754944e-38f)
			{
				return false;
			}
			if (Math.Abs(Deviation - other.Deviation) >= 1.1754944e-38f)
			{
				return false;
			}
			if (Math.Abs(Uncertainty - other.Uncertainty) >= 1.1754944e-38f)
			{
				return false;
			}
			if (Math.Abs(Adjustment - other.Adjustment) >= 1.1754944e-38f)
			{
				return false;
			}
			if (Math.Abs(LowerAllowedDeviationLimit - other.LowerAllowedDeviationLimit) >= 1.1754944e-38f)
			{
				return false;
			}
			if (Math.Abs(UpperAllowedDeviationLimit - other.UpperAllowedDeviationLimit) >= 1.1754944e-38f)
			{
				return false;
			}
			if (Math.Abs(LowerWarningValue - other.LowerWarningValue) >= 1.1754944e-38f)
			{
				return false;
			}
			if (Math.Abs(UpperWarningValue - other.UpperWarningValue) >= 1.1754944e-38f)
			{
				return false;
			}
			if (Assessment != other.Assessment)
			{
				return false;
			}
			if (CalibrationId != other.CalibrationId)
			{
				return false;
			}
			if (Status != other.Status)
			{
				return false;
			}
			// The string != operator compares by value, like string.Equals, and treats two nulls
			// as equal.
			if (CertificateNumber != other.CertificateNumber)
			{
				return false;
			}
			if (!string.Equals(ExtendedOrderCode, other.ExtendedOrderCode))
			{
				return false;
			}
			if (!string.Equals(EhOrderNumber, other.EhOrderNumber))
			{
				return false;
			}
			if (!string.Equals(CustomerOrderNumber, other.CustomerOrderNumber))
			{
				return false;
			}
			if (!string.Equals(BuildInCeramicReference, other.BuildInCeramicReference))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the fields in a fixed order that ReadBinaryData must mirror exactly: a version
		/// byte, length-prefixed strings, enums as Int32 and floats as 4-byte singles. A null
		/// writer does nothing.
		/// </summary>
		public void WriteBinaryData(BinaryWriter writer)
		{
			if (writer != null)
			{
				writer.Write(FDM_VERSION_NUMBER);
				writer.Write(DeviceTag);
				writer.Write(SerialNumber);
				writer.Write(DeviceName);
				writer.Write(OrderCode);
				writer.Write((int)TemperatureUnit);
				writer.Write(Decimal);
				writer.Write(OperationHour);
				writer.Write(ReferenceTemperatur);
				writer.Write(MeasuredTemperatur);
				writer.Write(Deviation);
				writer.Write(Uncertainty);
				writer.Write(Adjustment);
				writer.Write(LowerAllowedDeviationLimit);
				writer.Write(UpperAllowedDeviationLimit);
				writer.Write(LowerWarningValue);
				writer.Write(UpperWarningValue);
				writer.Write((int)Assessment);
				writer.Write(CalibrationId);
				writer.Write((int)Status);
				writer.Write(CertificateNumber);
				// The four newer strings are written as empty when null, so after a binary round
				// trip they come back as empty strings rather than null, and string.Equals treats
				// those as different.
				writer.Write(ExtendedOrderCode ?? string.Empty);
				writer.Write(EhOrderNumber ?? string.Empty);
				writer.Write(CustomerOrderNumber ?? string.Empty);
				writer.Write(BuildInCeramicReference ?? string.Empty);
			}
		}

		/// <summary>
		/// Reads back in the exact order WriteBinaryData wrote, so any change on one side shifts
		/// every later field. A null reader leaves the object unchanged, and a stream that ends
		/// early throws from the reader.
		/// </summary>
		public void ReadBinaryData(BinaryReader reader)
		{
			if (reader != null)
			{
				byte version = reader.ReadByte();
				DeviceTag = reader.ReadString();
				SerialNumber = reader.ReadString();
				DeviceName = reader.ReadString();
				OrderCode = reader.ReadString();
				TemperatureUnit = (CalibrationInfoUnitKeys)reader.ReadInt32();
				Decimal = reader.ReadByte();
				OperationHour = reader.ReadUInt32();
				ReferenceTemperatur = reader.ReadSingle();
				MeasuredTemperatur = reader.ReadSingle();
				Deviation = reader.ReadSingle();
				Uncertainty = reader.ReadSingle();
				Adjustment = reader.ReadSingle();
				LowerAllowedDeviationLimit = reader.ReadSingle();
				UpperAllowedDeviationLimit = reader.ReadSingle();
				LowerWarningValue = reader.ReadSingle();
				UpperWarningValue = reader.ReadSingle();
				Assessment = (CalibrationInfoAssessmentKeys)reader.ReadInt32();
				CalibrationId = reader.ReadUInt32();
				Status = (CalibrationInfoValueStatus)reader.ReadInt32();
				CertificateNumber = reader.ReadString();
				// Version 0 data ends after CertificateNumber, so the four newer strings keep
				// their previous values.
				if (version > 0)
				{
					ExtendedOrderCode = reader.ReadString();
					EhOrderNumber = reader.ReadString();
					CustomerOrderNumber = reader.ReadString();
					BuildInCeramicReference = reader.ReadString();
				}
			}
		}
	}
}
namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
	/// <summary>
	/// Decode only stores its input and clears earlier results. The conversion itself runs on the
	/// first read of either measurement list and fills both lists in that single pass, and only the
	/// list that matches isAnalog receives items.
	/// </summary>
	public class BlobDecoder2 : IBlobDecoder
	{
		private IList<IBlob> m_blobs;

		private IPeriod m_timeSpan;

		private bool m_isAnalog;

		private bool m_isDecodingFinished;

		/// <summary>
		/// Smallest spacing kept between accepted measurements, fixed for the decoder's lifetime;
		/// zero keeps every point in range.
		/// </summary>
		private readonly TimeSpan m_minimumDistance;

		private readonly IList<IAnalogMeasurement> m_analogMeasurements = new List<IAnalogMeasurement>();

		private readonly IList<IDigitalMeasurement> m_digitalMeasurements = new List<IDigitalMeasurement>();

		public bool IsReducedDataVolume { get; private set; }

		/// <summary>
		/// Set when a kept measurement's type reports an invalid checksum; that measurement is
		/// still added.
		/// </summary>
		public bool ContainsManipulatedData { get; private set; }

		public BlobDecoder2(TimeSpan minimumDistance)
		{
			m_minimumDistance = minimumDistance;
		}

		public void Decode(IBlob blob, IPeriod timeSpan, bool isAnalog)
		{
			// Wraps the single blob in a one-item list so that conversion handles both overloads
			// the same way.
			m_blobs = new List<IBlob>(1);
			m_blobs.Add(blob);
			m_timeSpan = timeSpan;
			m_isAnalog = isAnalog;
			m_isDecodingFinished = false;
			ContainsManipulatedData = false;
			m_analogMeasurements.Clear();
			m_digitalMeasurements.Clear();
		}

		public void Decode(IList<IBlob> blobs, IPeriod timeSpan, bool isAnalog)
		{
			// Keeps the caller's list, not a copy, and reads it only at first access, so changes
			// to that list before then affect the result.
			m_blobs = blobs;
			m_timeSpan = timeSpan;
			m_isAnalog = isAnalog;
			m_isDecodingFinished = false;
			ContainsManipulatedData = false;
			m_analogMeasurements.Clear();
			m_digitalMeasurements.Clear();
		}

		/// <summary>
		/// The first read of either list runs the conversion and marks it done. Later reads return
		/// the same list objects, which the next Decode call clears.
		/// </summary>
		public IList<IAnalogMeasurement> AnalogMeasurements
		{
			get
			{
				if (!m_isDecodingFinished)
				{
					ConvertToMeasurements();
					m_isDecodingFinished = true;
				}
				return m_analogMeasurements;
			}
		}

		public IList<IDigitalMeasurement> DigitalMeasurements
		{
			get
			{
				if (!m_isDecodingFinished)
				{
					ConvertToMeasurements();
					m_isDecodingFinished = true;
				}
				return m_digitalMeasurements;
			}
		}

		/// <summary>
		/// Divides the visible time span evenly over the pixels and truncates to whole
		/// milliseconds. Example: a 10-minute span is 600,000 ms, which over 800 pixels gives 750
		/// ms. One second over 3 pixels gives 333.33, which truncates to 333 ms, and spans with
		/// under 1 ms per pixel give zero. A null span or zero pixels throw ArgumentException.
		/// </summary>
		public static TimeSpan CalculateMinimumDistance(IPeriod visibleTimespan, int visiblePixels)
		{
			if (visibleTimespan == null)
			{
				throw new ArgumentException("visibleTimespan");
			}
			if (visiblePixels == 0)
			{
				throw new ArgumentException("visiblePixels");
			}
			TimeSpan timeSpan = visibleTimespan.StopTime - visibleTimespan.StartTime;
			double milliseconds = timeSpan.TotalMilliseconds / visiblePixels;
			return new TimeSpan(0, 0, 0, 0, (int)Math.Truncate(milliseconds));
		}

		private void ConvertToMeasurements()
		{
			foreach (IBlob blob in m_blobs)
			{
				ConvertBlobToMeasurementValues(blob);
			}
		}

		/// <summary>
		/// The first byte is the blob format version, and items start right after it. Empty blobs
		/// and versions above 1 are skipped entirely. Each item's length comes from
		/// BlobDecoder.ItemLength for that version. The index moves forward before any check, so
		/// every continue goes on to the next item.
		/// </summary>
		private void ConvertBlobToMeasurementValues(IBlob blob)
		{
			byte[] values = blob.Values;
			if (values == null || values.Length == 0 || values[0] > 1)
			{
				return;
			}
			byte blobVersion = values[0];
			int indexInArray = 1;
			// The spacing reference starts at the start of Period.AllDataAvailable and restarts
			// for each blob. It moves only when a measurement is actually kept.
			DateTime lastTimestamp = Period.AllDataAvailable.StartTime;
			while (indexInArray < values.Length)
			{
				if (m_isAnalog)
				{
					IAnalogMeasurement analogMeasurement = BlobDecoder.DecodeAnalogMeasurement(blobVersion, values, indexInArray);
					indexInArray += BlobDecoder.ItemLength(isAnalog: true, blobVersion);
					bool isLastAnalogItem = indexInArray >= values.Length;
					// Items that fail to decode or are flagged IsAdditionalHour are skipped
					// without moving the spacing reference.
					if (analogMeasurement == null || analogMeasurement.IsAdditionalHour)
					{
						continue;
					}
					// An item closer than the minimum distance to the last kept one is dropped,
					// except for the blob's final item. Example: with a 750 ms minimum and the
					// last kept item at 10:00:00.000, an item at 10:00:00.500 is dropped and
					// IsReducedDataVolume is set, while one at 10:00:00.800 is kept if it lies in
					// the window. This spacing check runs before the window check.
					if (!isLastAnalogItem && analogMeasurement.Timestamp < lastTimestamp.Add(m_minimumDistance))
					{
						IsReducedDataVolume = true;
						continue;
					}
					// An item past the window's stop ends this blob, so later items in it are
					// never read. Items before the window start are skipped and don't move the
					// spacing reference.
					if (analogMeasurement.Timestamp > m_timeSpan.StopTime)
					{
						break;
					}
					if (analogMeasurement.Timestamp >= m_timeSpan.StartTime)
					{
						if (analogMeasurement.MeasurementType.IsChecksumInvalid())
						{
							ContainsManipulatedData = true;
						}
						m_analogMeasurements.Add(analogMeasurement);
						lastTimestamp = analogMeasurement.Timestamp;
					}
					continue;
				}
				// The digital branch applies the same rules as the analog branch above.
				IDigitalMeasurement digitalMeasurement = BlobDecoder.DecodeDigitalMeasurement(blobVersion, values, indexInArray);
				indexInArray += BlobDecoder.ItemLength(isAnalog: false, blobVersion);
				bool isLastDigitalItem = indexInArray >= values.Length;
				if (digitalMeasurement == null || digitalMeasurement.IsAdditionalHour)
				{
					continue;
				}
				if (!isLastDigitalItem && digitalMeasurement.Timestamp < lastTimestamp.Add(m_minimumDistance))
				{
					IsReducedDataVolume = true;
					continue;
				}
				if (digitalMeasurement.Timestamp > m_timeSpan.StopTime)
				{
					break;
				}
				if (digitalMeasurement.Timestamp >= m_timeSpan.StartTime)
				{
					if (digitalMeasurement.MeasurementType.IsChecksumInvalid())
					{
						ContainsManipulatedData = true;
					}
					m_digitalMeasurements.Add(digitalMeasurement);
					lastTimestamp = digitalMeasurement.Timestamp;
				}
			}
		}
	}
}
namespace Jalvirio.Fdm.Common.BusinessEntities.Database
{
	/// <summary>
	/// Wraps one connection so that opening and disposing it are reported to an observer, keeping
	/// the observer's open count balanced.
	/// </summary>
	public class DatabaseConnection<T> : IDisposable where T : System.Data.Common.DbConnection
	{
		private readonly T _connection;

		private readonly IOpenConnectionObserver _observer;

		private volatile bool _isOpened;

		internal DatabaseConnection(T connection, IOpenConnectionObserver observer)
		{
			_connection = connection;
			_observer = observer;
		}

		/// <summary>
		/// Notifies the observer before opening, so the count already includes the connection while
		/// it opens. If Open throws, the close is reported with errorOccurred true and the
		/// exception is rethrown unchanged. The returned connection stays owned by this wrapper,
		/// which disposes it.
		/// </summary>
		public T Open()
		{
			_observer.ConnectionOpened();
			try
			{
				_connection.Open();
				_isOpened = true;
				return _connection;
			}
			catch (Exception)
			{
				_observer.ConnectionClosed(true);
				throw;
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Reports a close only if Open succeeded, so a failed open, already reported in Open, is
		/// not counted twice. The connection is disposed whether or not it was opened. With
		/// disposing false, nothing is done.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_isOpened)
				{
					_observer.ConnectionClosed(errorOccurred: false);
				}
				_connection.Dispose();
			}
		}
	}
	/// <summary>
	/// Counts how many observed connections are open and remembers whether the latest close
	/// reported an error. After an error, new connections come from the error factory until a later
	/// close reports success.
	/// </summary>
	public class DatabaseConnectionFactory<T> : IOpenConnectionObserver where T : System.Data.Common.DbConnection
	{
		public delegate T CreateConnection();

		private class DummyObserver : IOpenConnectionObserver
		{
			public void ConnectionClosed(bool errorOccurred)
			{
			}

			public void ConnectionOpened()
			{
			}
		}

		/// <summary>
		/// Shared no-op observer for connections created with observeOpenedConnection false, so
		/// they change neither the open count nor the error flag.
		/// </summary>
		private static readonly DummyObserver DummyConnectionObserver = new DummyObserver();

		private readonly CreateConnection _defaultConnectionFactory;

		private readonly CreateConnection _errorConnectionFactory;

		/// <summary>
		/// Grace period during which IsConnectionOpened still reports true after the count falls to
		/// zero.
		/// </summary>
		private readonly TimeSpan _delayAfterConnectionClosed = TimeSpan.FromSeconds(1.0);

		private volatile bool _errorOccurred;

		private int _openedConnections;

		private DateTime _lastClosedConnection = DateTime.MinValue;

		/// <summary>
		/// True while any observed connection is open, and for one second after the count last
		/// reached zero. Example: with the last close at 12:00:00.2, a check at 12:00:00.9 gives
		/// true and one at 12:00:01.3 gives false. Times are local, through DateTime.Now.
		/// </summary>
		public bool IsConnectionOpened
		{
			get
			{
				if (_openedConnections <= 0)
				{
					return _lastClosedConnection + _delayAfterConnectionClosed > DateTime.Now;
				}
				return true;
			}
		}

		public DatabaseConnectionFactory(CreateConnection defaultConnectionFactory, CreateConnection errorConnectionFactory)
		{
			_defaultConnectionFactory = defaultConnectionFactory;
			_errorConnectionFactory = errorConnectionFactory;
		}

		/// <summary>
		/// Chooses the connection source from the error flag at the moment of this call, so a
		/// failure reported later doesn't change connections already created.
		/// </summary>
		public DatabaseConnection<T> Create(bool observeOpenedConnection = true)
		{
			T connection = (_errorOccurred ? _errorConnectionFactory() : _defaultConnectionFactory());
			IOpenConnectionObserver observer;
			if (observeOpenedConnection)
			{
				observer = this;
			}
			else
			{
				observer = DummyConnectionObserver;
			}
			return new DatabaseConnection<T>(connection, observer);
		}

		/// <summary>
		/// Interlocked keeps the count correct when several threads open connections at once.
		/// </summary>
		void IOpenConnectionObserver.ConnectionOpened()
		{
			Interlocked.Increment(ref _openedConnections);
		}

		/// <summary>
		/// Each close overwrites the error flag, so the latest close wins: one successful dispose
		/// after a failed open switches new connections back to the default factory. The timestamp
		/// is recorded only when the decrement lands exactly on zero.
		/// </summary>
		void IOpenConnectionObserver.ConnectionClosed(bool errorOccurred)
		{
			_errorOccurred = errorOccurred;
			if (Interlocked.Decrement(ref _openedConnections) == 0)
			{
				_lastClosedConnection = DateTime.Now;
			}
		}
	}
	/// <summary>
	/// IsValid starts false, so the settings read as invalid until something sets it.
	/// ConnectionString is fixed at construction.
	/// </summary>
	public class CheckConnectionSettingsEventArgs : EventArgs
	{
		public bool IsValid { get; set; }

		public CheckConnectionSettingsErrorCode ErrorCode { get; set; }

		public string ConnectionString { get; private set; }

		public CheckConnectionSettingsEventArgs(string connectionString)
		{
			IsValid = false;
			ConnectionString = connectionString;
		}
	}
	/// <summary>
	/// Carries the setting and connection string being checked, both fixed at construction;
	/// ErrorCode is the only writable result.
	/// </summary>
	public class CheckReportingSettingsEventArgs : EventArgs
	{
		public ReportingSettingsErrorCode ErrorCode { get; set; }

		public IReportingSetting ReportingSetting { get; private set; }

		public string ConnectionString { get; private set; }

		public CheckReportingSettingsEventArgs(IReportingSetting reportingSetting, string connectionString)
		{
			ReportingSetting = reportingSetting;
			ConnectionString = connectionString;
		}
	}
}
