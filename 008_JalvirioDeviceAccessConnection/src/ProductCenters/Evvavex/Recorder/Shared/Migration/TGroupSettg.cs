/*
 * Reads one group-settings record in stream order: first the data block, then a trailing unsigned
 * 32-bit value read right after it.
 */
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    internal class TGroupSettg
    {
        public TGroupSettg(EndianBinaryReader br)
        {
            Data = new TGroupSettgData(br);
            Bcc = br.ReadUInt32();
        }

        public TGroupSettgData Data { get; set; }

        public uint Bcc { get; set; }
    }
}
