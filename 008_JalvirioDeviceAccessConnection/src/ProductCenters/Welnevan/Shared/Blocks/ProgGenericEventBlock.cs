using System;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    [Serializable]
    public class ProgGenericEventBlock : ProgramBlockBase, IProgGenericEventBlock, ISerializable
    {
        /// <summary>
        /// Version number of serialization format for de-/serializing via <see cref="ISerializable"/>.
        /// </summary>
        private const byte FdmVersionNumber = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgGenericEventBlock"/> class.
        /// </summary>
        public ProgGenericEventBlock()
        {
            BlockType = ProgramBlockType.GenericEvent;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgGenericEventBlock"/> class.
        /// </summary>
        /// <param name="info">The serialization info where the values should be de-serialized from.</param>
        /// <param name="context">The streaming context.</param>
        public ProgGenericEventBlock(SerializationInfo info, StreamingContext context)
        {
            BlockType = ProgramBlockType.GenericEvent;

            var serializationFormatVersion = info.GetByte("FdmVersionNumber");

            TimeStamp = info.GetDateTime("TimeStamp");
            SequenceNumber = info.GetInt32("SequenceNumber");
            DaylightSavingTime = info.GetBoolean("DaylightSavingTime");
            EventTextShort = info.GetString("EventTextShort");
            EventTextLong = info.GetString("EventTextLong");

            // deserialization due to compatibility with serialization format Version 0.1.0.9502
            if (serializationFormatVersion > 0)
            {
                FileTimestamp = info.GetDateTime("FileTimestamp");
            }
        }

        /// <summary>
        /// Gets or sets the eventText.
        /// </summary>
        /// <value>
        /// The eventText.
        /// </value>
        public string EventTextShort { get; set; }

        public string EventTextLong
        {
            get; set;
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

            info.AddValue("TimeStamp", TimeStamp);
            info.AddValue("SequenceNumber", SequenceNumber);
            info.AddValue("DaylightSavingTime", DaylightSavingTime);
            info.AddValue("EventTextShort", EventTextShort);
            info.AddValue("EventTextLong", EventTextLong);
            info.AddValue("FileTimestamp", FileTimestamp);
        }
    }
}
