using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TUnitDisplSettgExt = record
    ///  FormulaInput: array [1..5, 1..25] of byte;
    ///  FormulaInputIdx: array [1..6] of Longint;
    ///  MaxIdx: Longint;
    ///  Dummy: array [1..1000] of Byte;
    /// end;
    /// </summary>
    internal class TUnitDisplSettgData2
    {
        public TUnitDisplSettgData2(EndianBinaryReader br)
        {
            br.BaseStream.Position += 1200;
        }
    }

    /// <summary>
    /// TUnitDisplSettg = record
    ///  Header: TUnitDisplSettgHeader;
    ///  Data1: TUnitDisplSettgBasis;
    ///  Data2: TUnitDisplSettgExt;
    ///  Bcc1: Cardinal;
    ///  Bcc2: Cardinal;
    ///  Bcc: Cardinal;
    /// end;
    /// </summary>
    internal class TUnitDisplSettg
    {
        public TUnitDisplSettg(EndianBinaryReader br)
        {
            Header = new TUnitDisplSettgHeader(br);
            Data1 = new TUnitDisplSettgData1(br);
            Data2 = new TUnitDisplSettgData2(br);
            Bcc1 = br.ReadUInt32();
            Bcc2 = br.ReadUInt32();
            Bcc = br.ReadUInt32();
        }

        public TUnitDisplSettgHeader Header { get; set; }

        public TUnitDisplSettgData1 Data1 { get; set; }

        public TUnitDisplSettgData2 Data2 { get; set; }

        public UInt32 Bcc1 { get; set; }

        public UInt32 Bcc2 { get; set; }

        public UInt32 Bcc { get; set; }
    }
}
