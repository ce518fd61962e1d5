using System;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    [Serializable]
    public class ProgStopBlock : ProgramBlockBase, IProgStopBlock, ISerializable
    {
        /// <summary>
        /// Version number of serialization format for de-/serializing via <see cref="ISerializable"/>.
        /// </summary>
        private const byte FdmVersionNumber = 1;

        public ProgStopBlock(ProgramBlockType blockType)
        {
            if (blockType != ProgramBlockType.ProgramStop && blockType != ProgramBlockType.SubProgramStop)
                throw new ArgumentException("Only ProgramStopBlock or SubProgramStopBlock allowed.");

            BlockType = blockType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgStopBlock"/> class.
        /// </summary>
        /// <param name="info">The serialization info where the values should be de-serialized from.</param>
        /// <param name="context">The streaming context.</param>
        public ProgStopBlock(SerializationInfo info, StreamingContext context)
        {
            var serializationFormatVersion = info.GetByte("FdmVersionNumber");
            BlockType = (ProgramBlockType)info.GetValue("BlockType", typeof(ProgramBlockType));
            TimeStamp = info.GetDateTime("TimeStamp");
            SequenceNumber = info.GetInt32("SequenceNumber");
            DaylightSavingTime = info.GetBoolean("DaylightSavingTime");
            ProgramName = info.GetString("ProgramName");

            // deserialization due to compatibility with serialization format Version 0.1.0.9502
            if (serializationFormatVersion > 0)
            {
                FileTimestamp = info.GetDateTime("FileTimestamp");
            }
        }

        public string ProgramName
        {
            get;
            set;
        }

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

            info.AddValue("BlockType", BlockType);
            info.AddValue("TimeStamp", TimeStamp);
            info.AddValue("SequenceNumber", SequenceNumber);
            info.AddValue("DaylightSavingTime", DaylightSavingTime);
            info.AddValue("ProgramName", ProgramName);
            info.AddValue("FileTimestamp", FileTimestamp);
        }
    }
}
