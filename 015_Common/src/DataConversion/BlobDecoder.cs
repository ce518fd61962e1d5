using System;
using System.Collections.Generic;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Shared.Logging;


namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
    /// <summary>
    /// Decodes one or more blobs and gets one, all or any subset of the blobs' measurements with the help of <see cref="IBlobDecoder"/>.
    /// </summary>
    public class BlobDecoder : IBlobDecoder
    {
        internal const byte BlobVersionNumber = 1;
        private static EventLogger s_logger = EventLogger.Instance;

        private IList<IBlob> m_blobs;
        private readonly IList<IAnalogMeasurement> m_analogMeasurements = new List<IAnalogMeasurement>();
        private readonly IList<IDigitalMeasurement> m_digitalMeasurements = new List<IDigitalMeasurement>();
        private IPeriod m_timeSpan;
        private bool m_isAnalog;
        private bool m_isDecodingFinished;

        /// <summary>
        /// Gap between returned items. 
        /// </summary>
        /// <remarks>If we have 100 measurements and Gap is 10, we get 10 measurements, every tenth measuremement from current database blob.</remarks>
        private readonly int m_gap;

        /// <summary>
        /// Default constructor. 
        /// </summary>
        /// <remarks>It will create decoder that will return all the items (Gap size is 1).</remarks>
        public BlobDecoder()
        {
            m_gap = 1;
        }

        /// <summary>
        /// Constructor that allows you to skip some items. E.g.: in blob are 1000 items in gap is set to 100, we will get each 100th item, that's 10 measurements.
        /// </summary>
        /// <param name="gap">If you specify 3, you will get every third measurement.</param>
        public BlobDecoder(int gap)
        {
            m_gap = gap;
        }

        /// <summary>
        /// Decodes the current blob and stores its items in internal buffer.
        /// </summary>
        /// <param name="blob">Blob to decode.</param>
        /// <param name="timeSpan">Decodes the blob so that only measurements within this time span are decoded.</param>
        /// <param name="isAnalog">true if analog channel, false if digital.</param>
        public void Decode(IBlob blob, IPeriod timeSpan, bool isAnalog)
        {
            m_blobs = new List<IBlob>(1);
            m_blobs.Add(blob);
            m_timeSpan = timeSpan;
            m_isAnalog = isAnalog;

            // Decide as false, change it as soon as possible to true if the decoder found any manipulated data (marked with CRC Error)
            ContainsManipulatedData = false;

            m_isDecodingFinished = false;
            m_analogMeasurements.Clear();
            m_digitalMeasurements.Clear();
        }

        /// <summary>
        /// Decodes the list of blobs passed in and stores its items in internal buffer.
        /// </summary>
        /// <param name="blobs">Blob to decode.</param>
        /// <param name="timeSpan">Decodes the blob so that only measurements within this time span are decoded.</param>
        /// <param name="isAnalog">true if analog channel, false if digital.</param>
        public void Decode(IList<IBlob> blobs, IPeriod timeSpan, bool isAnalog)
        {
            m_blobs = blobs;
            m_timeSpan = timeSpan;
            m_isAnalog = isAnalog;

            // Decide as false, change it as soon as possible to true if the decoder found any manipulated data (marked with CRC Error)
            ContainsManipulatedData = false;

            m_isDecodingFinished = false;
            m_analogMeasurements.Clear();
            m_digitalMeasurements.Clear();
        }

        /// <summary>
        /// gets list o measurements from current blob list if the channel is of type analog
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

        /// <summary>
        /// gets list o measurements from current blob list if the channel is of type digital
        /// </summary>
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
        /// true if there are manipulated <see cref="IMeasurement"/> in the decoded data
        /// </summary>
        public bool ContainsManipulatedData { get; private set; }

        internal static IAnalogMeasurement DecodeAnalogMeasurement(byte versionNumber, byte[] binaryData, int position)
        {
            try
            {

                AnalogMeasurement measurement = new AnalogMeasurement();

                // Time, MInfoType, Value, StateType, LimitType, (TimeOffset)
                measurement.Timestamp = DateTime.FromBinary(BitConverter.ToInt64(binaryData, position));
                measurement.MeasurementType = (MeasurementType)Enum.ToObject(typeof(MeasurementType), binaryData[position + sizeof(Int64)]);
                measurement.Value = BitConverter.ToSingle(binaryData, position + sizeof(Int64) + sizeof(byte));
                measurement.State = (StateType)Enum.ToObject(typeof(StateType), binaryData[position + sizeof(Int64) + sizeof(byte) + sizeof(Single)]);
                measurement.Limit = (LimitType)Enum.ToObject(typeof(LimitType), binaryData[position + sizeof(Int64) + sizeof(byte) + sizeof(Single) + sizeof(byte)]);
                
                if (versionNumber > 0)
                {
                    long offset = BitConverter.ToInt64(binaryData, position + sizeof(Int64) + sizeof(byte) + sizeof(Single) + sizeof(byte) + sizeof(byte));
                    measurement.TimestampOffset = new TimeSpan(offset);
                }

                return measurement;
            }
            catch (ArgumentException ex)
            {
                // can occur when decoding MeasurementType
                s_logger.Error(ex);
            }

            return null;
        }

        internal static IDigitalMeasurement DecodeDigitalMeasurement(byte versionNumber, byte[] binaryData, int position)
        {
            try
            {
                DigitalMeasurement measurement = new DigitalMeasurement();

                // Time, MInfoType, Value, TimeOffest
                measurement.Timestamp = DateTime.FromBinary(BitConverter.ToInt64(binaryData, position));
                measurement.MeasurementType = (MeasurementType)Enum.ToObject(typeof(MeasurementType), binaryData[position + sizeof(Int64)]);
                measurement.Value = BitConverter.ToBoolean(binaryData, position + sizeof(Int64) + sizeof(byte));

                if (versionNumber > 0)
                {
                    long offset = BitConverter.ToInt64(binaryData, position + sizeof(Int64) + sizeof(byte) + sizeof(bool));
                    measurement.TimestampOffset = new TimeSpan(offset);
                }

                return measurement;
            }
            catch (ArgumentException ex)
            {
                // can occur when decoding MeasurementType
                s_logger.Error(ex);
            }

            return null;
        }

        internal static int ItemLength(bool isAnalog, byte blobVersion)
        {
            switch (blobVersion)
            {
                case 0:
                {
                    if (!isAnalog)
                    {
                        return sizeof(Int64) + sizeof(byte) + sizeof(bool);
                    }

                    return sizeof(Int64) + sizeof(byte) + sizeof(Single) + sizeof(byte) + sizeof(byte);
                }
                case 1:
                {
                    if (!isAnalog)
                    {
                        return sizeof(Int64) + sizeof(byte) + sizeof(bool) + sizeof(Int64);
                    }
                    return sizeof(Int64) + sizeof(byte) + sizeof(Single) + sizeof(byte) + sizeof(byte) + sizeof(Int64);
                }
                default:
                {
                    if (!isAnalog)
                    {
                        return sizeof(Int64) + sizeof(byte) + sizeof(bool);
                    }
                    return sizeof(Int64) + sizeof(byte) + sizeof(Single) + sizeof(byte) + sizeof(byte);
                }
            }
        }

        private void ConvertToMeasurements()
        {
            foreach (IBlob blob in m_blobs)
            {
                ConvertBlobToMeasurementValues(blob);
            }
        }

        private void ConvertBlobToMeasurementValues(IBlob blob)
        {
            byte[] array = blob.Values;
            if ((array == null) || (array.Length == 0))
            {
                // Nothing to convert
                return;
            }

            byte blobVersion = array[0];
            if (blobVersion > BlobVersionNumber)
            {
                 return;                            // Unknown and the newest (thus could be much different) possible version should be skipped. So return while not a single measurement will be converted. 
            }

            int indexInArray = 1;                   // 1 byte holds blob version number.

            int newGap = m_gap;
            while (indexInArray < array.Length)
            {
                #region Only every n-th value (according to gap) is taken into account. Rest is skipped
                if (newGap != m_gap)
                {
                    newGap++;
                    indexInArray += ItemLength(m_isAnalog, blobVersion);
                    continue;
                }

                newGap = 1;

                #endregion

                if (m_isAnalog)
                {
                    IAnalogMeasurement value = DecodeAnalogMeasurement(blobVersion, array, indexInArray);
                    indexInArray += ItemLength(true, blobVersion);
                    if ((value != null) && !(m_timeSpan.StartTime > value.Timestamp || value.Timestamp > m_timeSpan.StopTime))
                    {
                        m_analogMeasurements.Add(value);

                        if (MeasurementTypeExtensions.IsChecksumInvalid(value.MeasurementType))
                        {
                            ContainsManipulatedData = true;
                        }
                    }
                }
                else
                {
                    IDigitalMeasurement value = DecodeDigitalMeasurement(blobVersion, array, indexInArray);
                    indexInArray += ItemLength(false, blobVersion);
                    if ((value != null) && !(m_timeSpan.StartTime > value.Timestamp || value.Timestamp > m_timeSpan.StopTime))
                    {
                        m_digitalMeasurements.Add(value);

                        if (MeasurementTypeExtensions.IsChecksumInvalid(value.MeasurementType))
                        {
                            ContainsManipulatedData = true;
                        }
                    }
                }
            }
        }
    }
}
