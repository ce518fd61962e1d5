using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TUnitSetupNew = record
    ///    BegStream: TBeginStream;
    ///    Data: TUnitSetupDataNew;  271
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
    internal class TUnitSetupNew:TDataBase
    {
        public const int Size = 275; 
        public TUnitSetupNew(EndianBinaryReader br): base(br, TUnitSetupDataNew.Size)
        {
            Data = new TUnitSetupDataNew(br);
            TBcc = br.ReadUInt32();
        }

        public TUnitSetupDataNew Data { get; set; }
    }
}
