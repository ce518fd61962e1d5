/*
 * Reads the 312-byte unit header in stream order. It reads a group index, a name, an index, class
 * and type bytes, location, info and CPU-number strings, a source byte, creation and modification
 * times, and a computer id. The strings are length-prefixed fixed areas read in full, which gives
 * 4+81+4+2+81+81+25+1+16+17 = 312.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TUnitSetupGroup = record
    ///  GroupIdx : Longint ;
    ///  UnitName: string[80];
    ///  Index: Longint;
    ///  UnitClass  : byte;
    ///  UnitType  : byte;
    ///  UnitLocation : string[80];
    ///  UnitInfo : string[80];
    ///  CpuNr : string[24];
    ///  Source : byte;
    ///  TimeCreated, TimeModified : TDateTime;
    ///  ComputerID: string[16];
    /// end;   // 312=Size
    /// </summary>
    internal class TUnitSetgHeader
    {
        public const int Size = 312;
	
        public TUnitSetgHeader(EndianBinaryReader br)
        {
            GroupIdx = br.ReadInt32();
            byte len = br.ReadByte();
            // Substring keeps the first len of the 80 characters read, and a prefix above 80
            // throws ArgumentOutOfRangeException.
            UnitName = new string(br.ReadChars(80)).Substring(0, len);
            Index = br.ReadInt32();
            UnitClass = (ReadWinConsts.TUnitClass)br.ReadByte();
            UnitType = (ReadWinConsts.TUnitType)br.ReadByte();
            len = br.ReadByte();
            UnitLocation = new string(br.ReadChars(80)).Substring(0, len);
            len = br.ReadByte();
            UnitInfo = new string(br.ReadChars(80)).Substring(0, len);
            len = br.ReadByte();
            CpuNr = new string(br.ReadChars(24)).Substring(0, len);
            Source = (ReadWinConsts.TUnitSetupSource)br.ReadByte();
            // TimeCreated and TimeModified are OLE Automation dates, and FromOADate throws
            // ArgumentException when the double falls outside the DateTime range.
            TimeCreated = System.DateTime.FromOADate(br.ReadDouble());
            TimeModified = System.DateTime.FromOADate(br.ReadDouble());
            len = br.ReadByte();
            // The id area is 16 characters wide, so a prefix above 16 makes Substring throw.
            ComputerID = new string(br.ReadChars(16)).Substring(0, len);
        }
	
        // unit group data
        public int GroupIdx { get; set; }

        public string UnitName { get; set; }

        public int Index { get; set; }

        public ReadWinConsts.TUnitClass UnitClass { get; set; }

        public ReadWinConsts.TUnitType UnitType { get; set; }
        
        public string UnitLocation { get; set; }
        
        public string UnitInfo { get; set; }
        
        public string CpuNr { get; set; }

        public ReadWinConsts.TUnitSetupSource Source { get; set; }

        // additional data
        public DateTime TimeCreated { get; set; }
        public DateTime TimeModified { get; set; }
        public string ComputerID { get; set; }
    }
}
