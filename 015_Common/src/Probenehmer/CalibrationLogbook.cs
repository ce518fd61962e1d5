/*
 * Holds one calibration logbook entry, made of a timestamp, a daylight-saving flag, a base
 * calibration block and five lists of detail blocks. It turns that entry into a versioned binary
 * record and into a readable, localized message text. WriteBinaryData writes a fixed header and
 * then every block as a length-prefixed BinaryFormatter payload, each list preceded by its count.
 * ReadBinaryData reads the same fields in the same order, so the two methods must be changed
 * together. Message chooses one of two text builders from the data set type of CalibrationBlock,
 * and both builders format values through UnitConverter. The parameterless constructor leaves
 * CalibrationBlock and all lists null until ReadBinaryData assigns them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Jalvirio.DeviceAccess.Connection;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using AutoRanging;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities.Probenehmer
{
	/// <summary>
	///   CalibrationLogbook-Eintrag
	/// </summary>
	public class CalibrationLogbook : ICalibrationLogbook
	{
		// Konstanten

		#region const

		/// <summary>
		///   Versionsnummer des Binärformates
		/// </summary>
		private const byte FdmVersionNumber = 1;

		#endregion

		// Konstruktor/Destruktor

		#region CalibrationLogbook()

		/// <summary>
		///   Initialisiert eine neue Instanz der <see cref="CalibrationLogbook" />-Klasse.
		/// </summary>
		public CalibrationLogbook()
		{
		}

		#endregion

		#region CalibrationLogbook(DateTime timestamp, Boolean daylightSavingTime, ICalBaseBlock calibrationInformation)

		/// <summary>
		///   Initialisiert eine neue Instanz der <see cref="CalibrationLogbook" />-Klasse.
		/// </summary>
		/// <param name="timestamp">Zeitpunkt des Eintrages</param>
		/// <param name="daylightSavingTime">DaylightSavingTime</param>
		/// <param name="calibrationInformation">Kalibrierungsinformation</param>
		public CalibrationLogbook(DateTime timestamp, Boolean daylightSavingTime, ICalBaseBlock calibrationInformation)
		{
			// All five lists start empty, so WriteBinaryData writes a count of zero for each and
			// Message adds no detail lines until callers fill them.
			Timestamp = timestamp;
			DaylightSavingTime = daylightSavingTime;
			CalibrationBlock = calibrationInformation;
			CalibrationEvents = new List<ICalResultBlock>();
			References = new List<ICalReferenceBlock>();
			DataSets = new List<ICalDataSetBlock>();
			StandardAdditions = new List<ICalStandardAdditionBlock>();
			Samples = new List<ICalSampleBlock>();
		}

		#endregion

		#region CalibrationLogbook(DateTime timestamp, Boolean daylightSavingTime, ICalBaseBlock calibrationInformation, IList calibrationEvents, IList references, IList dataSets, List<ICalStandardAdditionBlock> standardAdditions, List<ICalSampleBlock> samples)

		/// <summary>
		///   Initialisiert eine neue Instanz der <see cref="CalibrationLogbook" />-Klasse.
		/// </summary>
		/// <param name="timestamp">Zeitpunkt des Eintrages</param>
		/// <param name="daylightSavingTime">DaylightSavingTime</param>
		/// <param name="calibrationInformation">Kalibrierungsinformation</param>
		/// <param name="results">Calibration Events</param>
		/// <param name="references">CalibrationReferenzen</param>
		/// <param name="dataSets">CalibrationDatensätze</param>
		/// <param name="standardAdditions">Canby-Standardadditionsdaten</param>
		/// <param name="samples">memosens Kalibrierung - Methoden - Messwerte</param>
		public CalibrationLogbook(DateTime timestamp, Boolean daylightSavingTime, ICalBaseBlock calibrationInformation, IList<ICalResultBlock> results, IList<ICalReferenceBlock> references, IList<ICalDataSetBlock> dataSets, IList<ICalStandardAdditionBlock> standardAdditions, IList<ICalSampleBlock> samples)
		{
			// The lists are stored as given, not copied, so later changes made by the caller
			// through the same references show up in this entry. WriteBinaryData and Message read
			// Count on each list without a null check, so callers must pass non-null lists.
			Timestamp = timestamp;
			DaylightSavingTime = daylightSavingTime;
			CalibrationBlock = calibrationInformation;
			CalibrationEvents = results;
			References = references;
			DataSets = dataSets;
			StandardAdditions = standardAdditions;
			Samples = samples;
		}

		#endregion

		// Eigenschaften

		#region DatabaseId

		/// <summary>
		///   Ruft die DatabaseId ab oder legt sie fest.
		/// </summary>
		/// <value>DatabaseId</value>
		public Int64 DatabaseId { get; set; }

		#endregion

		#region DataIntegrity

		/// <summary>
		///   Ruft den Dateninegritätsstatus ab oder legt ihn fest.
		/// </summary>
		/// <value>DataIntegrity</value>
		public DataIntegrityType DataIntegrity { get; set; }

		#endregion

		#region Timestamp

		/// <summary>
		///   Ruft den Zeitstempel des Elementes ab.
		/// </summary>
		/// <value>Timestamp</value>
		public DateTime Timestamp { get; private set; }

		#endregion

		#region DaylightSavingTime

		/// <summary>
		///   Ruft einen Wert ab, der angibt, ob die Sommerzeit (DST) aktuell ist.
		/// </summary>
		public Boolean DaylightSavingTime { get; private set; }

		#endregion

		#region LogbookType

		/// <summary>
		///   Ruft den LogBook-Typ ab.
		/// </summary>
		/// <value>LogbookType</value>
		public LogbookType LogbookType
		{
			// Constant for this class, whatever the stored data, so consumers can tell calibration
			// entries from other logbook types.
			get { return LogbookType.CalibrationLogbook; }
		}

		#endregion

		#region Message

		/// <summary>
		///   Ruft die Meldung ab.
		/// </summary>
		/// <value>Message</value>
		public String Message
		{
			get
			{
				// Only SamplerCalibration takes the sampler layout. Every other value, None
				// included, goes to the memosens builder. CalibrationBlock must be set before
				// Message is read.
				if (CalibrationBlock.CalibrationDataSetType == CalibrationDataSetType.SamplerCalibration)
				{
					// The sampler layout prints Samples and never prints References, DataSets or
					// StandardAdditions.
					return this.CreateSamplerCalibrationMessage();
				}

				// The memosens builder prints References for every type, but it prints DataSets
				// and StandardAdditions only for MemosensCalibration.
				return this.CreateMemosenseCalibrationMessage();
			}
		}

		#endregion

		#region CalibrationBlock

		/// <summary>
		///   Ruft CalibrationBlock ab.
		/// </summary>
		public ICalBaseBlock CalibrationBlock { get; private set; }

		#endregion

		#region CalibrationEvents

		/// <summary>
		///   Ruft die Liste der CalibrationEvents ab.
		/// </summary>
		/// <value>CalibrationEvents</value>
		public IList<ICalResultBlock> CalibrationEvents { get; private set; }

		#endregion

		#region References

		/// <summary>
		///   Ruft die Liste der References ab.
		/// </summary>
		/// <value>References</value>
		public IList<ICalReferenceBlock> References { get; private set; }

		#endregion

		#region DataSets

		/// <summary>
		///   Ruft die Liste der DataSets ab.
		/// </summary>
		/// <value>DataSet</value>
		public IList<ICalDataSetBlock> DataSets { get; private set; }

		#endregion

		#region StandardAdditions

		/// <summary>
		///   Ruft die Liste der StandardAdditions ab.
		/// </summary>
		/// <value>StandardAdditions</value>
		public IList<ICalStandardAdditionBlock> StandardAdditions { get; private set; }

		#endregion

		#region Samples

		/// <summary>
		///   Ruft die Liste der Samples ab.
		/// </summary>
		/// <value>Samples</value>
		public IList<ICalSampleBlock> Samples { get; private set; }

		#endregion

		// Methoden

		#region WriteBinaryData(BinaryWriter writer)

		/// <summary>
		///   Schreibt die Daten des Binärdatenzugriffes in den angegebenen Stream.
		/// </summary>
		/// <param name="writer">Der stream in den geschrieben werden soll.</param>
		public void WriteBinaryData(BinaryWriter writer)
		{
			// A null writer writes nothing and raises no error, so the caller's stream stays
			// unchanged.
			if (writer != null)
			{
				// Version
				writer.Write(FdmVersionNumber);

				// Data integrity
				writer.Write((Byte)DataIntegrity);

				// Zeitstempel in die Datei schreiben
				writer.Write(Timestamp.ToBinary());

				// Dst-Status in die Datei schreiben
				writer.Write(DaylightSavingTime);

				// One formatter is reused for every block. Each block still gets its own
				// MemoryStream, so each payload can be measured on its own.
				var formatter = new BinaryFormatter();

				// Calibration Block
				using (var stream = new MemoryStream())
				{
					// The block is serialized into a separate buffer first so its byte length is
					// known before anything goes to the output. For example, a payload of 120
					// bytes is written as a 4-byte Int32 holding 120, followed by those 120 bytes.
					// ReadBinaryData uses that prefix to slice out exactly one payload.
					formatter.Serialize(stream, CalibrationBlock);
					Byte[] buffer = stream.ToArray();
					writer.Write(buffer.Length);
					writer.Write(buffer);
				}

				// Calibration events
				writer.Write(CalibrationEvents.Count);
				// The item count is written before the items so the reader knows how many
				// length-prefixed payloads follow. An empty list writes only a count of 0.
				foreach (var item in CalibrationEvents)
				{
					using (var stream = new MemoryStream())
					{
						formatter.Serialize(stream, item);
						Byte[] buffer = stream.ToArray();
						writer.Write(buffer.Length);
						writer.Write(buffer);
					}
				}

				// References
				writer.Write(References.Count);
				// References follow the calibration events. ReadBinaryData reads them in this
				// position for every version, so their order relative to the events must not
				// change.
				foreach (var item in References)
				{
					using (var stream = new MemoryStream())
					{
						formatter.Serialize(stream, item);
						Byte[] buffer = stream.ToArray();
						writer.Write(buffer.Length);
						writer.Write(buffer);
					}
				}

				// Datasets
				writer.Write(DataSets.Count);
				// DataSets, StandardAdditions and Samples always follow here, because the version
				// byte written above is 1. ReadBinaryData reads these three sections only when the
				// version byte is greater than 0.
				foreach (var item in DataSets)
				{
					using (var stream = new MemoryStream())
					{
						formatter.Serialize(stream, item);
						Byte[] buffer = stream.ToArray();
						writer.Write(buffer.Length);
						writer.Write(buffer);
					}
				}

				// Canby - StandardAdditions
				writer.Write(StandardAdditions.Count);
				// StandardAdditions use the same count-then-length-prefixed pattern and must stay
				// between DataSets and Samples to match the reader.
				foreach (var item in StandardAdditions)
				{
					using (var stream = new MemoryStream())
					{
						formatter.Serialize(stream, item);
						Byte[] buffer = stream.ToArray();
						writer.Write(buffer.Length);
						writer.Write(buffer);
					}
				}

				// memosens - Samples
				writer.Write(Samples.Count);
				// Samples are the last section. Nothing is written after them, so any new field
				// would need a new version byte that the reader checks.
				foreach (var item in Samples)
				{
					using (var stream = new MemoryStream())
					{
						formatter.Serialize(stream, item);
						Byte[] buffer = stream.ToArray();
						writer.Write(buffer.Length);
						writer.Write(buffer);
					}
				}
			}
		}

		#endregion

		#region ReadBinaryData(BinaryReader reader)

		/// <summary>
		///   Liest die Daten aus dem angegebenen Stream.
		/// </summary>
		/// <param name="reader">Der stream, aus dem gelesen werden soll.</param>
		public void ReadBinaryData(BinaryReader reader)
		{
			// A null reader leaves every property as it was and raises no error.
			if (reader != null)
			{
				// Version
				Byte version = reader.ReadByte();

				// Data integrity
				DataIntegrity = (DataIntegrityType) reader.ReadByte();

				// Zeitstempel aus der Datei lesen
				Timestamp = DateTime.FromBinary(reader.ReadInt64());

				// Dst-Status aus der Datei lesen
				DaylightSavingTime = reader.ReadBoolean();

				// Anzahl Calibration Block lesen
				Int32 calibrationBlockLength = reader.ReadInt32();

				// Wert Calibration Block einlesen
				Byte[] calibrationBlockData;
				// The formatter is created once, inside the first using block, and then reused for
				// every later block, so all payloads go through the same LogbookBlockBinder.
				BinaryFormatter formatter;
				// ReadBytes takes exactly the prefixed number of bytes unless the stream ends
				// first. This keeps the reader aligned on the next Int32 prefix only if the
				// prefixes match the payloads.
				using (var stream = new MemoryStream(calibrationBlockData = reader.ReadBytes(calibrationBlockLength)))
				{
					// The binder decides which types the formatter resolves while deserializing.
					// Without it, type resolution falls back to the formatter's default.
					formatter = new BinaryFormatter { Binder = new LogbookBlockBinder() };
					CalibrationBlock = (ICalBaseBlock) formatter.Deserialize(stream);
				}

				// Calibration events
				Int32 calibrationEventCount = reader.ReadInt32();
				// The capacity is preset from the stored count. A negative count makes the List
				// constructor throw ArgumentOutOfRangeException before anything is read.
				CalibrationEvents = new List<ICalResultBlock>(calibrationEventCount);
				for (Int32 i = 0; i < calibrationEventCount; i++)
				{
					// Anzahl Calibration event lesen
					Int32 count = reader.ReadInt32();

					// Wert Calibration event einlesen
					Byte[] buffer;
					// Each event payload is read and deserialized on its own. The cast fails with
					// InvalidCastException if the payload is not an ICalResultBlock.
					using (var stream = new MemoryStream(buffer = reader.ReadBytes(count)))
					{
						var entry = (ICalResultBlock) formatter.Deserialize(stream);
						CalibrationEvents.Add(entry);
					}
				}

				// References
				Int32 referenceCount = reader.ReadInt32();
				// References are present in every version, so they are read without checking the
				// version byte.
				References = new List<ICalReferenceBlock>(referenceCount);
				for (Int32 i = 0; i < referenceCount; i++)
				{
					// Anzahl Reference lesen
					Int32 count = reader.ReadInt32();

					// Wert Reference einlesen
					Byte[] buffer;
					// The same formatter and binder are used for reference payloads, each cast to
					// ICalReferenceBlock.
					using (var stream = new MemoryStream(buffer = reader.ReadBytes(count)))
					{
						var entry = (ICalReferenceBlock) formatter.Deserialize(stream);
						References.Add(entry);
					}
				}

				// DataSets
				DataSets = new List<ICalDataSetBlock>();
				StandardAdditions = new List<ICalStandardAdditionBlock>();
				Samples = new List<ICalSampleBlock>();

				// Version 0 records carry only events and references. Any larger version byte is
				// read as the layout WriteBinaryData produces. A version-0 entry that is read and
				// then written again comes out as version 1 with three zero counts.
				if (version > 0)
				{
					// Anzahl Calibration Datasets lesen
					Int32 dataSetCount = reader.ReadInt32();
					// Reallocated with the stored count, replacing the empty list set above.
					DataSets = new List<ICalDataSetBlock>(dataSetCount);
					for (Int32 i = 0; i < dataSetCount; i++)
					{
						// Anzahl Calibration Datasets lesen
						Int32 count = reader.ReadInt32();

						// Wert Calibration Datasets einlesen
						Byte[] buffer;
						using (var stream = new MemoryStream(buffer = reader.ReadBytes(count)))
						{
							var entry = (ICalDataSetBlock) formatter.Deserialize(stream);
							DataSets.Add(entry);
						}
					}

					// StandardAdditions
					Int32 standardAdditionCount = reader.ReadInt32();
					// The StandardAdditions section follows DataSets directly, in the same order
					// the writer uses.
					StandardAdditions = new List<ICalStandardAdditionBlock>(standardAdditionCount);
					for (Int32 i = 0; i < standardAdditionCount; i++)
					{
						// Anzahl StandardAdditions lesen
						Int32 count = reader.ReadInt32();

						// Wert StandardAdditions einlesen
						Byte[] buffer;
						using (var stream = new MemoryStream(buffer = reader.ReadBytes(count)))
						{
							var entry = (ICalStandardAdditionBlock) formatter.Deserialize(stream);
							StandardAdditions.Add(entry);
						}
					}

					// Sample
					Int32 sampleCount = reader.ReadInt32();
					// Samples are the last section read. Bytes after it are left unread in the
					// stream.
					Samples = new List<ICalSampleBlock>(sampleCount);
					for (Int32 i = 0; i < sampleCount; i++)
					{
						// Anzahl Samples lesen
						Int32 count = reader.ReadInt32();

						// Wert Samples einlesen
						Byte[] buffer;
						using (var stream = new MemoryStream(buffer = reader.ReadBytes(count)))
						{
							var entry = (ICalSampleBlock) formatter.Deserialize(stream);
							Samples.Add(entry);
						}
					}
				}
			}
		}

		#endregion

		#region private string CreateSamplerCalibrationMessage()

		/// <summary>
		///   Erzeugt den Logbuch-Eintrag für eine Canby/VarioSampler Kalibrierung
		/// </summary>
		/// <returns>LogbookMessage</returns>
		private string CreateSamplerCalibrationMessage()
		{
			// Builds the sampler text line by line. The final Type/ID line is the only line
			// without a trailing newline.
			var logbookMessage = new StringBuilder();

			// Analysatorkalibrierungsinformation

			// UserId / UserName
			if (CalibrationBlock.UserId != 0xffff)
			{
				// The ID is formatted with the invariant culture, so its text does not depend on
				// the current UI culture.
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookAnalyzerCalibrationUserID).Append(": ").AppendLine(CalibrationBlock.UserId.ToString(System.Globalization.CultureInfo.InvariantCulture));

				// The user name is printed only together with an ID, never alone.
				if (!String.IsNullOrEmpty(CalibrationBlock.UserName))
				{
					logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookAnalyzerCalibrationUserName).Append(": ").AppendLine(CalibrationBlock.UserName);
				}
			}

			// MeasuredParameter
			if (!String.IsNullOrEmpty(CalibrationBlock.MeasuredParameter))
			{
				// Optional text fields such as this one are printed only when they are non-empty,
				// so missing information adds no blank label lines.
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookMeasuringParameter).Append(": ");
				logbookMessage.AppendLine(CalibrationBlock.MeasuredParameter);
			}

			// CalibrationMethod
			if (!String.IsNullOrEmpty(CalibrationBlock.CalibrationMethod))
			{
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookCalibrationMethod).Append(": ");
				logbookMessage.AppendLine(CalibrationBlock.CalibrationMethod);
			}

			// CalibrationType
			if (!String.IsNullOrEmpty(CalibrationBlock.CalibrationType))
			{
				// CalibrationType is printed under the operation label.
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookOperation).Append(": ");
				logbookMessage.AppendLine(CalibrationBlock.CalibrationType);
			}

			// Ergebnisse
			foreach (var item in CalibrationEvents)
			{
				// Each result becomes one line, "Description: value". The value is converted from
				// ResultUnit into GuiUnit and rounded to GuiPrecision by UnitConverter.
				logbookMessage.Append(item.Description).Append(": ");
				var valueString = UnitConverter.ConvertMeasurement(item.ResultUnit, item.Result, item.GuiUnit, item.GuiPrecision);
				logbookMessage.AppendLine(valueString);
			}

			// Proben
			var samples = Samples;
			// Samples are numbered from 1, so the third sample is headed by the sampling label
			// followed by " 3". Its nominal and measured values follow on lines indented by three
			// spaces.
			for (Int32 i = 0, c = samples.Count; i < c; i++)
			{
				ICalSampleBlock sample = samples[i];

				// Probe
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookSampling).Append(" ").Append(i + 1);
				logbookMessage.AppendLine();
				logbookMessage.Append("   ");

				// NominalValue
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookNominalValue).Append(": ");
				// The nominal value is converted from its stored unit into its display unit with
				// its own precision, independently of the measured value below.
				var nominalValue = UnitConverter.ConvertMeasurement(sample.NominalValueUnit, sample.NominalValue, sample.NominalValueGuiUnit, sample.NominalValuePrecision);
				logbookMessage.AppendLine(nominalValue);
				logbookMessage.Append("   ");

				// InstantaneousValue
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookMeasuredValue).Append(": ");
				var instantaneousValue = UnitConverter.ConvertMeasurement(sample.InstantaneousValueUnit, sample.InstantaneousValue, sample.InstantaneousValueGuiUnit, sample.InstantaneousValuePrecision);
				logbookMessage.AppendLine(instantaneousValue);
			}

			// Zeile mit der Typ/ID anhängen
			logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookTypeId).Append(": ");
			// CalibrationMode closes the message through its ToString, with no newline after it.
			logbookMessage.Append(CalibrationBlock.CalibrationMode.ToString());

			// Logbook-Message
			return logbookMessage.ToString();
		}

		#endregion

		#region private string CreateMemosenseCalibrationMessage()

		/// <summary>
		///   Erzeugt den Logbuch-Eintrag für eine memosens Kalibrierung
		/// </summary>
		/// <returns>LogbookMessage</returns>
		private string CreateMemosenseCalibrationMessage()
		{
			// Builds the memosens text: user, sensor, optional header fields, results and
			// references first, then data sets and standard additions for MemosensCalibration
			// only.
			var logbookMessage = new StringBuilder();

			// Analysatorkalibrierungsinformation

			// UserId / UserName
			if (CalibrationBlock.UserId != 0xffff)
			{
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookAnalyzerCalibrationUserID).Append(": ").AppendLine(CalibrationBlock.UserId.ToString(System.Globalization.CultureInfo.InvariantCulture));

				if (!String.IsNullOrEmpty(CalibrationBlock.UserName))
				{
					logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookAnalyzerCalibrationUserName).Append(": ").AppendLine(CalibrationBlock.UserName);
				}
			}

			// Sensor SN
			logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookSensorSerialNumber).Append(": ");
			// The serial number line is always printed, even when the value is empty, unlike the
			// optional fields below.
			logbookMessage.AppendLine(CalibrationBlock.SensorSerialNumber);

			// Cal Date
			if (Timestamp != CalibrationBlock.CalibrationDate)
			{
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookCalibrationDate).Append(": ");
				// DateTimeFormatter.DateTimeFullString formats the calibration date for display.
				logbookMessage.AppendLine(DateTimeFormatter.DateTimeFullString(CalibrationBlock.CalibrationDate));
			}

			// MeasuredChannel
			if (!String.IsNullOrEmpty(CalibrationBlock.MeasuredChannel))
			{
				// MeasuredChannel appears only in the memosens layout.
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookChannel).Append(": ");
				logbookMessage.AppendLine(CalibrationBlock.MeasuredChannel);
			}

			// MeasuredParameter
			if (!String.IsNullOrEmpty(CalibrationBlock.MeasuredParameter))
			{
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookMeasuringParameter).Append(": ");
				logbookMessage.AppendLine(CalibrationBlock.MeasuredParameter);
			}

			// CalibrationMethod
			if (!String.IsNullOrEmpty(CalibrationBlock.CalibrationMethod))
			{
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookCalibrationMethod).Append(": ");
				logbookMessage.AppendLine(CalibrationBlock.CalibrationMethod);
			}

			// CalibrationType
			if (!String.IsNullOrEmpty(CalibrationBlock.CalibrationType))
			{
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookOperation).Append(": ");
				logbookMessage.AppendLine(CalibrationBlock.CalibrationType);
			}

			// Ergebnisse
			foreach (var item in CalibrationEvents)
			{
				logbookMessage.Append(item.Description).Append(": ");
				// Results are formatted exactly as in the sampler layout: the result unit is
				// converted to the display unit with the display precision.
				var valueString = UnitConverter.ConvertMeasurement(item.ResultUnit, item.Result, item.GuiUnit, item.GuiPrecision);
				logbookMessage.AppendLine(valueString);
			}

			// Referenzen
			var references = References;
			// Each reference prints a label line and then up to four indented value lines.
			for (Int32 i = 0, c = references.Count; i < c; i++)
			{
				ICalReferenceBlock reference = references[i];

				// Standard .1 - .6
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_Standard);
				// With one reference, the label stands alone. With three, the labels read as the
				// label followed by " 1:", " 2:" and " 3:".
				if (c > 1)
				{
					logbookMessage.Append(' ').Append(i + 1).Append(':');
				}
				logbookMessage.AppendLine();

				// Nominal
				if ((reference.Validity & Validities.NominalValue) == Validities.NominalValue)
				{
					logbookMessage.Append("   ");
					logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookStandardValue).Append(": ");
					var nominalValue = UnitConverter.ConvertMeasurement(reference.NominalUnit, reference.NominalValue, reference.NominalGuiUnit, reference.NominalGuiPrecision);
					logbookMessage.AppendLine(nominalValue);
				}

				// Raw
				if ((reference.Validity & Validities.RawValue) == Validities.RawValue)
				{
					logbookMessage.Append("   ");
					logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookRawValue).Append(": ");
					var rawValue = UnitConverter.ConvertMeasurement(reference.RawUnit, reference.RawValue, reference.RawGuiUnit, reference.RawGuiPrecision);
					logbookMessage.AppendLine(rawValue);
				}

				// Temperature
				if ((reference.Validity & Validities.Temperature) == Validities.Temperature)
				{
					logbookMessage.Append("   ");
					logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookTemperature).Append(": ");
					var temperature = UnitConverter.ConvertMeasurement(reference.TemperatureUnit, reference.Temperature, reference.TemperatureGuiUnit, reference.TemperatureGuiPrecision);
					logbookMessage.AppendLine(temperature);
				}

				// Setting Time
				if ((reference.Validity & Validities.SettingTime) == Validities.SettingTime)
				{
					logbookMessage.Append("   ");
					logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookResponseTime).Append(": ");
					// The setting time is printed as a raw invariant-culture number with " s"
					// appended, not passed through UnitConverter.
					logbookMessage.Append(reference.SettingTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
					logbookMessage.AppendLine(" s");
				}
			}

			// Zeile mit der Id typ anhängen
			if (CalibrationBlock.CalibrationDataSetType == CalibrationDataSetType.None || CalibrationBlock.CalibrationDataSetType != CalibrationDataSetType.MemosensCalibration)
			{
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookTypeId).Append(": ");
				logbookMessage.Append(CalibrationBlock.CalibrationMode.ToString());

				// Logbook-Message
				return logbookMessage.ToString();
			}


			// Datasätze
			var dataSets = DataSets;
			// Each data set prints a heading made of the data set label and its sample name, then
			// two lines for every value in it.
			for (Int32 i = 0, c = dataSets.Count; i < c; i++)
			{
				ICalDataSetBlock dataSet = dataSets[i];

				// Name
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookDataset).Append(" ");
				logbookMessage.Append(dataSet.SampleName).Append(": ");
				logbookMessage.AppendLine();

				// Werte
				var values = dataSet.DataSetBlockValues;
				// For a data set with two values, this produces four lines: the measured and
				// nominal value for item 1, then the same pair for item 2.
				for (Int32 j = 0, d = values.Count; j < d; j++)
				{
					ICalDataSetBlockValue value = values[j];

					// DataSetValue
					logbookMessage.Append("   ");
					logbookMessage.Append(j + 1).Append(". ");
					logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookMeasuredValue).Append(": ");
					// DataSetUnit is passed as both the source and the display unit, so no unit
					// conversion happens here. Only DataSetPrecision is applied.
					var dataValue = UnitConverter.ConvertMeasurement(dataSet.DataSetUnit, value.Value, dataSet.DataSetUnit, dataSet.DataSetPrecision);
					logbookMessage.AppendLine(dataValue);
					logbookMessage.Append("   ");

					// NominalDataSetValue
					logbookMessage.Append(j + 1).Append(". ");
					logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookNominalValue).Append(": ");
					var nominalValue = UnitConverter.ConvertMeasurement(dataSet.DataSetUnit, value.NominalValue, dataSet.DataSetUnit, dataSet.DataSetPrecision);
					logbookMessage.AppendLine(nominalValue);
				}
			}

			// The list reference and its count are taken once and reused for the header check and
			// for the loop.
			IList<ICalStandardAdditionBlock> standardAdditions = StandardAdditions;
			Int32 count = standardAdditions.Count;

			// StandardAdditions
			if (count > 0)
			{
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookStandardAdditionData).Append(": ");
				logbookMessage.AppendLine();
			}

			// Each addition prints its volume and standard concentration at a three-space indent,
			// then its values.
			for (Int32 i = 0; i < count; i++)
			{
				ICalStandardAdditionBlock standardAddition = standardAdditions[i];

				// Volume
				logbookMessage.Append("   ");
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookStandardVolume).Append(": ");
				// The volume and the concentration each use their own unit, display unit and
				// precision.
				var volume = UnitConverter.ConvertMeasurement(standardAddition.VolumeUnit, standardAddition.Volume, standardAddition.VolumeGuiUnit, standardAddition.VolumePrecision);
				logbookMessage.AppendLine(volume);

				// Standardgehalt
				logbookMessage.Append("   ");
				logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookStandardConcentration).Append(": ");
				var volumeValue = UnitConverter.ConvertMeasurement(standardAddition.StandardConcentrationUnit, standardAddition.StandardConcentration, standardAddition.StandardConcentrationGuiUnit, standardAddition.StandardConcentrationPrecision);
				logbookMessage.AppendLine(volumeValue);

				var values = standardAddition.Values;
				// Each value gets a numbered heading at a three-space indent, then its raw value,
				// concentration and temperature at a six-space indent.
				for (Int32 j = 0, c = values.Count; j < c; j++)
				{
					ICalStandardAdditionBlockValue value = values[j];

					// Standardzugabewert
					logbookMessage.Append("   ");
					logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookStandardAddition).Append(" ").Append(j + 1).Append(':');
					logbookMessage.AppendLine();

					// RawValue
					logbookMessage.Append("      ");
					logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookRawValue).Append(": ");
					// The raw value, concentration and temperature of each value are each
					// converted with their own unit set.
					var rawValue = UnitConverter.ConvertMeasurement(value.RawValueUnit, value.RawValue, value.RawValueGuiUnit, value.RawValuePrecision);
					logbookMessage.AppendLine(rawValue);

					// ProzessConcentration
					logbookMessage.Append("      ");
					logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookConcentration).Append(": ");
					var concentration = UnitConverter.ConvertMeasurement(value.ConcentrationUnit, value.Concentration, value.ConcentrationGuiUnit, value.ConcentrationPrecision);
					logbookMessage.AppendLine(concentration);

					// ProzessTemperature
					logbookMessage.Append("      ");
					logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookTemperature).Append(": ");
					var temperature = UnitConverter.ConvertMeasurement(value.TemperatureUnit, value.Temperature, value.TemperatureGuiUnit, value.TemperaturePrecision);
					logbookMessage.AppendLine(temperature);
				}
			}

			// Zeile mit der Id typ anhängen
			logbookMessage.Append(Resources.BusinessEntities.Resources.Str_LogbookTypeId).Append(": ");
			// The mode line comes last with no trailing newline, so the result never ends in an
			// empty line.
			logbookMessage.Append(CalibrationBlock.CalibrationMode.ToString());

			// Logbook-Message
			return logbookMessage.ToString();
		}

		#endregion
	}
}
