using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder
{
    /// <summary>
    /// Header of a description block in the configuration of the older recorders:
    /// block identifier (1 byte), number (1 byte), block length including this header (2 bytes).
    /// </summary>
    public sealed class DataDesc
    {
        /// <summary>
        /// Size of the header in bytes.
        /// </summary>
        public const int Size = 4;

        /// <summary>
        /// Reads the header at the current position of the reader.
        /// </summary>
        /// <param name="br">The reader.</param>
        public DataDesc(EndianBinaryReader br)
        {
            BlockId = (CControlChars)br.ReadByte();
            Number = br.ReadByte();
            BlockLen = br.ReadUInt16();
        }

        /// <summary>
        /// Gets the block identifier.
        /// </summary>
        public CControlChars BlockId { get; private set; }

        /// <summary>
        /// Gets the number of the channel, group or message the block describes.
        /// </summary>
        public byte Number { get; private set; }

        /// <summary>
        /// Gets the length of the block, header included.
        /// </summary>
        public ushort BlockLen { get; private set; }
    }
}
