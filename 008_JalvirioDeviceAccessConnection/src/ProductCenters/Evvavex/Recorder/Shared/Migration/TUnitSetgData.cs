/*
 * Reads the full unit settings body by chaining nested readers on one EndianBinaryReader. It reads
 * a TUnitSetgHeader, a device-init string, the language, read-out id and temperature unit, a
 * TRwCommSettg and four flags. Then come fixed arrays of two read-out schedules, two maintenance
 * records and two e-mail blocks, one auto-print block, two auto-export blocks and two display
 * blocks, followed by a version string and spare fields. Each nested constructor advances the same
 * reader, so the order of these calls is the stream order, and moving one call shifts every later
 * field.
 */
using System;
using System.CodeDom;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TUnitSetting = record
    ///  Header: TUnitSetupGroup;                          // 312
    ///  DeviceInit: string[100];
    ///  UnitLanguage: SmallInt;
    ///  ReadOutId: SmallInt;
    ///  TempUnit: Byte;
    ///  CommSettg: TRwCommSettg;                          // 169
    ///  DBDisplSettg: Boolean;
    ///  DBIVSettg: Boolean;
    ///  DBGroup: Boolean;
    ///  DBExtSettg: Boolean;
    ///  Aro: array [1..2] of TAutoReadOutRec;             // 57
    ///  ExtMaintainance: Boolean;
    ///  Maintainance: array [1..2] of TMaintainanceRec;
    ///  Email: array [1..2] of TEmailData;                // 515
    ///  AutoPrint: TAutoPrint;                            // 42
    ///  AutoExport: array [1..2] of TAutoExportSettg;     // 44
    ///  DisplaySetg: array [1..2] of TDisplaySetg;        // 231
    ///  Version: string[20];
    ///  Dummy: array [1..8] of Longint;
    ///  DummyD: array [1..8] of double;
    ///  DummyS: array [1..4] of string[20];
    ///  DummyT: array [1..4] of double;
    ///  DummyFlg: longint;
    /// end;
    /// </summary>
    internal class TUnitSetgData
    {
        public const int Size = 2576;
	
        public TUnitSetgData(EndianBinaryReader br)
        {
            Header = new TUnitSetgHeader(br); // 312
            byte len = br.ReadByte();
            // The field is a length byte plus 100 characters: a prefix of 0 yields an empty
            // string, and one above 100 makes Substring throw ArgumentOutOfRangeException.
            DeviceInit = new string(br.ReadChars(100)).Substring(0, len);
            UnitLanguage = br.ReadInt16();
            ReadOutId = br.ReadInt16();
            TempUnit = (ReadWinConsts.TTempUnit) br.ReadByte();
            CommSettg = new TRwCommSettg(br);

            // These are four-byte booleans where nonzero means true, and ExtMaintainance further
            // down uses the same encoding.
            DBDisplSettg = Convert.ToBoolean(br.ReadInt32());
            DBIVSettg = Convert.ToBoolean(br.ReadInt32());
            DBGroup = Convert.ToBoolean(br.ReadInt32());
            DBExtSettg = Convert.ToBoolean(br.ReadInt32());

            // Each array holds exactly two entries read back to back: 2 x 57 bytes for Aro, 2 x 33
            // for Maintainance, 2 x 515 for Email, 2 x 44 for AutoExport and 2 x 231 for
            // DisplaySetg.
            Aro = new TAutoReadOutRec[2];
            for (int i = 0; i < Aro.Length; i++)
            {
                Aro[i] = new TAutoReadOutRec(br);
            }

            ExtMaintainance = Convert.ToBoolean(br.ReadInt32());

            Maintainance = new TMaintainanceRec[2];
            for (int i = 0; i < Maintainance.Length; i++)
            {
                Maintainance[i] = new TMaintainanceRec(br);
            }

            Email = new TEmailData[2];
            for (int i = 0; i < Email.Length; i++)
            {
                Email[i] = new TEmailData(br);
            }

            // AutoPrint is a single 42-byte block between the e-mail and auto-export arrays, not
            // an array.
            AutoPrint = new TAutoPrint(br);

            AutoExport = new TAutoExportSettg[2];
            for (int i = 0; i < AutoExport.Length; i++)
            {
                AutoExport[i] = new TAutoExportSettg(br);
            }

            DisplaySetg = new TDisplaySetg[2];
            for (int i = 0; i < DisplaySetg.Length; i++)
            {
                DisplaySetg[i] = new TDisplaySetg(br);
            }

            // Version uses 1+20 bytes, and the four DummyS strings below use the same 21-byte
            // shape.
            len = br.ReadByte();
            Version = new string(br.ReadChars(20)).Substring(0, len);

            // The spare fields are all read and kept: eight ints (32 bytes), eight doubles (64),
            // four short strings (84) and four doubles (32), then DummyFlg (4).
            DummyI = new int[8];
            for (int i = 0; i < DummyI.Length; i++)
            {
                DummyI[i] = br.ReadInt32();
            }

            DummyD = new double[8];
            for (int i = 0; i < DummyD.Length; i++)
            {
                DummyD[i] = br.ReadDouble();
            }

            DummyS = new string[4];
            for (int i = 0; i < DummyS.Length; i++)
            {
                len = br.ReadByte();
                DummyS[i] = new string(br.ReadChars(20)).Substring(0, len);
            }

            DummyT = new double[4];
            for (int i = 0; i < DummyT.Length; i++)
            {
                DummyT[i] = br.ReadDouble();
            }

            DummyFlg = br.ReadInt32();
        }

        public TUnitSetgHeader Header { get; set; }

        public string DeviceInit { get; set; }

        public Int16 UnitLanguage { get; set; }

        public Int16 ReadOutId { get; set; }

        public ReadWinConsts.TTempUnit TempUnit { get; set; }

        public TRwCommSettg CommSettg { get;set; }

        public bool DBDisplSettg { get; set; }

        public bool DBIVSettg { get; set; }

        public bool DBGroup { get; set; }

        public bool DBExtSettg { get; set; }

        public TAutoReadOutRec[] Aro { get; set; }

        public bool ExtMaintainance { get; set; }

        public TMaintainanceRec[] Maintainance { get; set; }

        public TEmailData[] Email { get; set; }

        public TAutoPrint AutoPrint { get; set; }

        public TAutoExportSettg[] AutoExport { get; set; }

        public TDisplaySetg[] DisplaySetg { get; set; }

        public string Version { get; set; }

        public Int32[] DummyI { get; set; }

        public double[] DummyD { get; set; }

        public string[] DummyS { get; set; }

        public double[] DummyT { get; set; }

        public Int32 DummyFlg { get; set; }
    }
}
