/*
 * Reads one framed analog sample: the base constructor gets the 48-byte record length, then a
 * TAnalogRec and a four-byte TBcc are read in that order, giving Size 52.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TAnalogData = record
    ///   // BegStream: TBeginStream;
    ///   // Data: TAnalogRec;                         // 48 Byte
    ///   // EndStream: TEndStream;                    // 4 Byte
    /// </summary>
    internal class TAnalogData : TDataBase
    {
        public const int Size = 52;
	
        public TAnalogData(EndianBinaryReader br)
            : base(br, TAnalogRec.Size)
        {
            Data = new TAnalogRec(br);
            TBcc = br.ReadUInt32();
        }

        public TAnalogRec Data { get; set; }
    }
}
