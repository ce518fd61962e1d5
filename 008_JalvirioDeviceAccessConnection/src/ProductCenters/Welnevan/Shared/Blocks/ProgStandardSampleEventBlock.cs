using System;
using System.Globalization;
using System.Runtime.Serialization;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    [Serializable]
    public class ProgStandardSampleEventBlock : ProgramBlockBase, IProgStandardSampleEventBlock, ISerializable
    {
        /// <summary>
        /// Version number of serialization format for de-/serializing via <see cref="ISerializable"/>.
        /// </summary>
        private const byte FdmVersionNumber = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgStandardSampleEventBlock"/> class.
        /// </summary>
        public ProgStandardSampleEventBlock()
        {
            BlockType = ProgramBlockType.StandardSampleEvent;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgStandardSampleEventBlock"/> class.
        /// </summary>
        /// <param name="info">The serialization info where the values should be de-serialized from.</param>
        /// <param name="context">The streaming context.</param>
        public ProgStandardSampleEventBlock(SerializationInfo info, StreamingContext context)
        {
            BlockType = ProgramBlockType.StandardSampleEvent;

            var serializationFormatVersion = info.GetByte("FdmVersionNumber");

            TimeStamp = info.GetDateTime("TimeStamp");
            SequenceNumber = info.GetInt32("SequenceNumber");
            DaylightSavingTime = info.GetBoolean("DaylightSavingTime");
            ProgramName = info.GetString("ProgramName");
            SampleMode = info.GetString("SampleMode");
            SamplingVolume = info.GetUInt32("SamplingVolume");
            BottleNumber = info.GetByte("BottleNumber");
            MaxSamplesForThisBottle = info.GetUInt16("MaxSamplesForThisBottle");
            SampleNumberForThisBottle = info.GetUInt16("SampleNumberForThisBottle");
            RunningSampleNumber = info.GetUInt32("RunningSampleNumber");
            SampleResult = info.GetString("SampleResult");
            ResultFlag = info.GetBoolean("ResultFlag");
            IsFlowSummaryValid = info.GetBoolean("IsFlowSummaryValid");
            FlowSummary = info.GetSingle("FlowSummary");
            FlowSummaryUnit = (UnitId) info.GetValue("FlowSummaryUnit", typeof(UnitId));
            FlowSummaryGuiUnit = (UnitId) info.GetValue("FlowSummaryGuiUnit", typeof(UnitId));
            FlowSummaryPrecision = info.GetByte("FlowSummaryPrecision");

            // deserialization due to compatibility with serialization format Version 0.1.0.9502
            if (serializationFormatVersion > 0)
            {
                FileTimestamp = info.GetDateTime("FileTimestamp");
            }
        }

        /// <summary>
        /// Gets or sets the name of the program.
        /// </summary>
        /// <value>
        /// The name of the program.
        /// </value>
        public string ProgramName { get; set; }

        /// <summary>
        /// Gets or sets the sample mode.
        /// </summary>
        /// <value>
        /// The sample mode (continuous, equalized, paced, unknown).
        /// </value>
        public string SampleMode { get; set; }

        /// <summary>
        /// Gets or sets the sampling volume.
        /// </summary>
        /// <value>
        /// The sampling volume.
        /// </value>
        public uint SamplingVolume { get; set; }
        public byte BottleNumber { get; set; }
        public ushort MaxSamplesForThisBottle { get; set; }
        public ushort SampleNumberForThisBottle { get; set; }
        public uint RunningSampleNumber { get; set; }
        public string SampleResult { get; set; }
        public bool ResultFlag { get; set; }
        public bool IsFlowSummaryValid { get; set; }
        public float FlowSummary { get; set; }
        public UnitId FlowSummaryUnit { get; set; }
        public UnitId FlowSummaryGuiUnit { get; set; }
        public byte FlowSummaryPrecision { get; set; }

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // the serialization format version number
            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            info.AddValue("TimeStamp", TimeStamp);
            info.AddValue("SequenceNumber", SequenceNumber);
            info.AddValue("DaylightSavingTime", DaylightSavingTime);
            info.AddValue("ProgramName", ProgramName);
            info.AddValue("SampleMode", SampleMode);
            info.AddValue("SamplingVolume", SamplingVolume);
            info.AddValue("BottleNumber", BottleNumber);
            info.AddValue("MaxSamplesForThisBottle", MaxSamplesForThisBottle);
            info.AddValue("SampleNumberForThisBottle", SampleNumberForThisBottle);
            info.AddValue("RunningSampleNumber", RunningSampleNumber);
            info.AddValue("SampleResult", SampleResult);
            info.AddValue("ResultFlag", ResultFlag);
            info.AddValue("IsFlowSummaryValid", IsFlowSummaryValid);
            info.AddValue("FlowSummary", FlowSummary);
            info.AddValue("FlowSummaryUnit", FlowSummaryUnit);
            info.AddValue("FlowSummaryGuiUnit", FlowSummaryGuiUnit);
            info.AddValue("FlowSummaryPrecision", FlowSummaryPrecision);
            info.AddValue("FileTimestamp", FileTimestamp);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this <see cref="ProgStandardSampleEventBlock" />.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this <see cref="ProgStandardSampleEventBlock" />.
        /// </returns>
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture, "ProgStandardSampleEvent [Timestamp: {0}; Program Name: {1}]",
                TimeStamp, ProgramName);
        }
    }
}
