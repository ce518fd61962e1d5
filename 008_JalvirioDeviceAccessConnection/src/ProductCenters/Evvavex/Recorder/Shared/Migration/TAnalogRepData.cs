/*
 * Uses the same framing as TAnalogData, but around a 74-byte TAnalogRepRec, so Size is 74 plus the
 * four-byte TBcc read after it.
 */
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    internal class TAnalogRepData : TDataBase
    {
        public const int Size = 78;
	
        public TAnalogRepData(EndianBinaryReader br)
            : base(br, TAnalogRepRec.Size)
        {
            Data = new TAnalogRepRec(br);
            TBcc = br.ReadUInt32();
        }

        public TAnalogRepRec Data { get; set; }
    }
}
