/*
 * Reads a 33-byte maintenance schedule: three enum bytes, three OLE Automation dates, a short and
 * an int (3+24+2+4 = 33). It declares no Size constant, so its length comes only from these reads.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TMaintainanceRec = record
    ///  Mode: byte;
    ///  IntervallR: byte;
    ///  IntervallD: byte;
    ///  Time: TDateTime;
    ///  LastRun: TDateTime;
    ///  LastSaveDt: TDateTime;
    ///  Options: SmallInt;
    ///  Dummy: Longint;
    /// end;
    /// </summary>
    internal class TMaintainanceRec
    {
        public TMaintainanceRec(EndianBinaryReader br)
        {
            Mode = (ReadWinConsts.TMtMode)br.ReadByte();
            // IntervallR and IntervallD are each one byte but use different ReadWinConsts enum
            // types; both casts keep undefined values as their raw numbers.
            IntervallR = (ReadWinConsts.TMtIntervall)br.ReadByte();
            IntervallD = (ReadWinConsts.TMtInterval2)br.ReadByte();
            Time = System.DateTime.FromOADate(br.ReadDouble());
            LastRun = System.DateTime.FromOADate(br.ReadDouble());
            LastSaveDt = System.DateTime.FromOADate(br.ReadDouble());
            Options = br.ReadInt16();
            Dummy = br.ReadInt32();
        }

        public ReadWinConsts.TMtMode Mode { get; set; }

        public ReadWinConsts.TMtIntervall IntervallR { get; set; }

        public ReadWinConsts.TMtInterval2 IntervallD { get; set; }

        public DateTime Time { get; set; }

        public DateTime LastRun { get; set; }

        public DateTime LastSaveDt { get; set; }

        public Int16 Options { get; set; }

        public int Dummy { get; set; }
    }
}
