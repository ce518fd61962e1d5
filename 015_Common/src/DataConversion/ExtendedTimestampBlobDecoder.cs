/*
 * Pulls only the measurement timestamps out of one or more raw blobs and yields no analog or
 * digital values. Decode only stores the blobs and resets state. Parsing runs lazily on the first
 * read of Timestamps, which walks each blob through BlobDecoder. ContainsManipulatedData is set
 * during that walk, so read it after Timestamps, and call Decode before either.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;


namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
	public class ExtendedTimestampBlobDecoder : IBlobDecoder
	{
		public ExtendedTimestampBlobDecoder()
		{
			m_timestamps = new List<IExtendedDateTime>();
		}

		public bool ContainsManipulatedData { get; private set; }

		public void Decode(IBlob blob, IPeriod timeSpan, bool isAnalog)
		{
			m_blobs = new List<IBlob>(1);
			m_blobs.Add(blob);
			m_isAnalog = isAnalog;
			m_isDecodingFinished = false;
			ContainsManipulatedData = false;
			// The same list instance is reused, so a list handed out by an earlier Timestamps read
			// is emptied here as well.
			m_timestamps.Clear();
		}

		public void Decode(IList<IBlob> blobs, IPeriod timeSpan, bool isAnalog)
		{
			// Keeps the caller's list itself and enumerates it only on the first Timestamps read,
			// so changes made to that list before then are picked up.
			m_blobs = blobs;
			m_isAnalog = isAnalog;
			m_isDecodingFinished = false;
			ContainsManipulatedData = false;
			m_timestamps.Clear();
		}

		public IList<IAnalogMeasurement> AnalogMeasurements
		{
			get { return new List<IAnalogMeasurement>(0); }
		}

		public IList<IDigitalMeasurement> DigitalMeasurements
		{
			get { return new List<IDigitalMeasurement>(0); }
		}

		public IList<IExtendedDateTime> Timestamps
		{
			get
			{
				// Parse once per Decode call; later reads return the list already filled.
				if (!m_isDecodingFinished)
				{
					ConvertToMeasurements();
					m_isDecodingFinished = true;
				}
				return m_timestamps;
			}
		}

		private void ConvertToMeasurements()
		{
			foreach (var blob in m_blobs)
			{
				ConvertBlobToMeasurementValues(blob);
			}
		}

		private void ConvertBlobToMeasurementValues(IBlob blob)
		{
			var rawValues = blob.Values;
			// A blob is skipped when it is empty or when its first byte, which serves as the
			// header passed to BlobDecoder, is above 1.
			if (rawValues == null || rawValues.Length == 0 || rawValues[0] > 1)
			{
				return;
			}

			var header = rawValues[0];
			var i = 1;
			while (i < rawValues.Length)
			{
				if (m_isAnalog)
				{
					var lastAnalogValue = BlobDecoder.DecodeAnalogMeasurement(header, rawValues, i);
					// Advance by the item size for this header whether or not the item decoded, so
					// an item that decodes to null is simply skipped.
					i += BlobDecoder.ItemLength(true, header);

					if (lastAnalogValue != null)
					{
						// One item with an invalid checksum is enough to flag the whole decode as
						// manipulated, and the flag is never cleared until the next Decode.
						if (lastAnalogValue.MeasurementType.IsChecksumInvalid())
						{
							ContainsManipulatedData = true;
						}
						var timestamp = new ExtendedDateTime(lastAnalogValue.Timestamp, lastAnalogValue.IsAdditionalHour);
						m_timestamps.Add(timestamp);
					}
				}
				else
				{
					var lastDigitalValue = BlobDecoder.DecodeDigitalMeasurement(header, rawValues, i);
					i += BlobDecoder.ItemLength(false, header);

					if (lastDigitalValue != null)
					{
						if (lastDigitalValue.MeasurementType.IsChecksumInvalid())
						{
							ContainsManipulatedData = true;
						}
						var timestamp = new ExtendedDateTime(lastDigitalValue.Timestamp, lastDigitalValue.IsAdditionalHour);
						m_timestamps.Add(timestamp);
					}
				}
			}
		}

		private IList<IBlob> m_blobs;
		private bool m_isAnalog;
		private bool m_isDecodingFinished;
		private readonly IList<IExtendedDateTime> m_timestamps;
	}
}
