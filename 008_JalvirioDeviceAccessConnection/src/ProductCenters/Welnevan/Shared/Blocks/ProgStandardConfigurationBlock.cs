using System;
using System.Runtime.Serialization;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    [Serializable]
    public class ProgStandardConfigurationBlock : ProgramBlockBase, IProgStandardConfigurationBlock, ISerializable
    {
        /// <summary>
        /// Version number of serialization format for de-/serializing via <see cref="ISerializable"/>.
        /// </summary>
        private const byte FdmVersionNumber = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgStandardConfigurationBlock"/> class.
        /// </summary>
        public ProgStandardConfigurationBlock()
        {
            BlockType = ProgramBlockType.StandardConfiguration;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgStandardConfigurationBlock"/> class.
        /// </summary>
        /// <param name="info">The serialization info where the values should be de-serialized from.</param>
        /// <param name="context">The streaming context.</param>
        public ProgStandardConfigurationBlock(SerializationInfo info, StreamingContext context)
        {
            BlockType = ProgramBlockType.StandardConfiguration;

            var serializationFormatVersion = info.GetByte("FdmVersionNumber");

            TimeStamp = info.GetDateTime("TimeStamp");
            SequenceNumber = info.GetInt32("SequenceNumber");
            DaylightSavingTime = info.GetBoolean("DaylightSavingTime");
            ProgramName = info.GetString("ProgramName");
            BottleConfiguration = info.GetString("BottleConfiguration");
            SizeLeftBottle = info.GetUInt32("SizeLeftBottle");
            SizeRightBottle = info.GetUInt32("SizeRightBottle");
            ProgramStartMode = info.GetString("ProgramStartMode");
            ProgramStartTime = info.GetDateTime("ProgramStartTime");
            StartFlowSum = info.GetSingle("StartFlowSum");
            StartFlowSumUnit = (UnitId) info.GetValue("StartFlowSumUnit", typeof(UnitId));
            StartFlowSumGuiUnit = (UnitId) info.GetValue("StartFlowSumGuiUnit", typeof(UnitId));
            StartFlowSumPrecision = info.GetByte("StartFlowSumPrecision");
            ProgramStopMode = info.GetString("ProgramStopMode");
            ProgramStopTime = info.GetDateTime("ProgramStopTime");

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
        /// Gets or sets the bottle configuration (left bottle only, right bottle only or dual bottle).
        /// </summary>
        /// <value>
        /// The bottle configuration.
        /// </value>
        public string BottleConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the size of the left bottle.
        /// </summary>
        /// <value>
        /// The size of the left bottle.
        /// </value>
        public uint SizeLeftBottle { get; set; }

        /// <summary>
        /// Gets or sets the size of the right bottle.
        /// </summary>
        /// <value>
        /// The size of the right bottle.
        /// </value>
        public uint SizeRightBottle { get; set; }

        /// <summary>
        /// Gets or sets the program start mode (immediately, time based, contact closure, hold off chlorination).
        /// </summary>
        /// <value>
        /// The program start mode (immediately, time based, contact closure, hold off chlorination).
        /// </value>
        public string ProgramStartMode { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>
        /// The start time.
        /// </value>
        public DateTime ProgramStartTime { get; set; }

        /// <summary>
        /// Gets or sets the start flowsum.
        /// </summary>
        /// <value>
        /// The start flowsum.
        /// </value>
        public float StartFlowSum { get; set; }

        /// <summary>
        /// Gets or sets the start flowsum unit.
        /// </summary>
        /// <value>
        /// The start flowsum unit.
        /// </value>
        public UnitId StartFlowSumUnit { get; set; }

        /// <summary>
        /// Gets or sets the start flowsum GUI unit.
        /// </summary>
        /// <value>
        /// The start flowsum GUI unit.
        /// </value>
        public UnitId StartFlowSumGuiUnit { get; set; }

        /// <summary>
        /// Gets or sets the start flowsum precision.
        /// </summary>
        /// <value>
        /// The start flowsum precision.
        /// </value>
        public byte StartFlowSumPrecision { get; set; }

        /// <summary>
        /// Gets or sets the program stop mode (manual, sample count completed, time based, flow volume based, contact closure).
        /// </summary>
        /// <value>
        /// The program stop mode (manual, sample count completed, time based, flow volume based, contact closure).
        /// </value>
        public string ProgramStopMode { get; set; }

        /// <summary>
        /// Gets or sets the program stop time.
        /// </summary>
        /// <value>
        /// The program stop time.
        /// </value>
        public DateTime ProgramStopTime { get; set; }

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
            info.AddValue("BottleConfiguration", BottleConfiguration);
            info.AddValue("SizeLeftBottle", SizeLeftBottle);
            info.AddValue("SizeRightBottle", SizeRightBottle);
            info.AddValue("ProgramStartMode", ProgramStartMode);
            info.AddValue("ProgramStartTime", ProgramStartTime);
            info.AddValue("StartFlowSum", StartFlowSum);
            info.AddValue("StartFlowSumUnit", StartFlowSumUnit);
            info.AddValue("StartFlowSumGuiUnit", StartFlowSumGuiUnit);
            info.AddValue("StartFlowSumPrecision", StartFlowSumPrecision);
            info.AddValue("ProgramStopMode", ProgramStopMode);
            info.AddValue("ProgramStopTime", ProgramStopTime);
            info.AddValue("FileTimestamp", FileTimestamp);
        }
    }
}
