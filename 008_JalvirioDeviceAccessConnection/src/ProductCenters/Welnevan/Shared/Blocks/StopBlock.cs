using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    [Serializable]
    internal class StopBlock : IStopBlock, ISerializable
    {
        #region Fields

        /// <summary>
        /// Version number of serialization format for de-/serializing via <see cref="ISerializable"/>.
        /// </summary>
        private const byte FdmVersionNumber = (byte)1;

        #endregion Fields

        #region Ctors

        public StopBlock()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StopBlock"/> class.
        /// </summary>
        /// <param name="info">The serialization info where the values should be de-serialized from.</param>
        /// <param name="context">The streaming context.</param>
        protected StopBlock(SerializationInfo info, StreamingContext context)
        {
            var serializationFormatVersion = info.GetByte("FdmVersionNumber");
            Crc32CheckSum = info.GetUInt32("Crc32CheckSum");

            DataSetId = default(uint);
            if (serializationFormatVersion > 0)
            {
                DataSetId = info.GetUInt32("DataSetId");
            }
        }

        #endregion Ctors

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // the serialization format version number
            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            info.AddValue("Crc32CheckSum", Crc32CheckSum);
            info.AddValue("DataSetId", DataSetId);
        }

        public uint Crc32CheckSum { get; set; }
        public uint DataSetId { get; set; }
    }
}
