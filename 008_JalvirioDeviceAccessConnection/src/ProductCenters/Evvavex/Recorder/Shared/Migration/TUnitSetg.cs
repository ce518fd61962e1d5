/*
 * Wraps TUnitSetgData in the same framing as TAnalogData: the base constructor gets the 2576-byte
 * data length, then the data and a four-byte TBcc are read, which gives Size 2580.
 */
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TUnitSetg = record
    ///    BegStream: TBeginStream;
    ///    Data: TUnitSetgData;
    ///    EndStream: TEndStream;
    /// end;
    /// </summary>
    internal class TUnitSetg : TDataBase
    {
        public const int Size = 2580;
	
        public TUnitSetg(EndianBinaryReader br)
            : base(br, TUnitSetgData.Size)
        {
            Data = new TUnitSetgData(br);
            TBcc = br.ReadUInt32();
        }
	
        public TUnitSetgData Data { get; set; }
    }
}
