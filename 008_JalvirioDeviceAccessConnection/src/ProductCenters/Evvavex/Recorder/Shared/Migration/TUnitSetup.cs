using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TUnitSetup = record
    ///    BegStream: TBeginStream;
    ///    Data: TUnitSetupData;  76
    ///    EndStream: TEndStream;
    ///    // 4 byte
    /// end;
    /// 
    /// TBeginStream = record
    ///    BeginStrg1, BeginStrg2: byte;
    ///    FileType: Byte;
    ///    RwmVersion, VersVersion: byte;
    ///    Dummy: Longint;
    ///  end;
    /// </summary>
    internal class TUnitSetup:TDataBase
    {
        public const int Size = 80; 
        public TUnitSetup(EndianBinaryReader br): base(br, TUnitSetupData.Size)
        {
            Data = new TUnitSetupData(br);
            TBcc = br.ReadUInt32();
        }

        public TUnitSetupData Data { get; set; }
    }
}
