/*
 * Reads one instantaneous-value display record: the whole TIValueDisplSettgData block first, then
 * a trailing unsigned 32-bit value that follows it in the stream.
 */
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// Instantaneous value display.
    /// </summary>
    internal class TIValueDisplSettg
    {
        public TIValueDisplSettg(EndianBinaryReader br)
        {
            Data = new TIValueDisplSettgData(br);
            Bcc = br.ReadUInt32();
        }

        public TIValueDisplSettgData Data { get; set; }

        public uint Bcc { get; set; }
    }
}
