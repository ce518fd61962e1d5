/*
 * Holds two readers for unit display settings. TUnitDisplSettgHeader consumes a three-byte prefix
 * made of a channel-type byte and a 16-bit channel. TUnitDisplSettgData1 reads the body in a fixed
 * order: a mode short, three length-prefixed names, a decimal-places short, zoom limits, two
 * digital texts and a format, then arrays of flags, dates, values and formulas. Neither type calls
 * or checks the other; each only advances the shared reader from its current position.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TUnitDisplSettgHeader = record
    ///   ChType: byte;
    ///   Channel: SmallInt;
    /// end;  // size 3
    /// </summary>
    internal class TUnitDisplSettgHeader
    {
        /// <summary>
        /// The 3 bytes are 1 for ChType plus 2 for Channel.
        /// </summary>
        public const int Size = 3;

        public TUnitDisplSettgHeader(EndianBinaryReader br)
        {
            ChType = (ReadWinConsts.TUdsChType)br.ReadByte();
            Channel = br.ReadInt16();
        }

        public ReadWinConsts.TUdsChType ChType { get; set; }

        public Int16 Channel { get; set; }
    }

    /// <summary>
    /// TUnitDisplSettgBasis = record
    ///   Modus: SmallInt;
    ///   Name: string[60];
    ///   AddName: string[60];
    ///   Dim: string[24];
    ///   Komma: SmallInt;
    ///   LowerZoom: Double;
    ///   UpperZoom: Double;
    ///   DigTxtOn: string[48];
    ///   DigTxtOff: string[48];
    ///   DigFormat: Longint;
    ///   DataAvail: array [ReadWinConsts.TStoreDataType] of Boolean;
    ///   DataAvailAnlg: array [ReadWinConsts.TStoreDataType, ReadWinConsts.TPType] of Boolean;
    ///   TimeFrom: array [ReadWinConsts.TStoreDataType] of TDateTime;
    ///   TimeTo: array [ReadWinConsts.TStoreDataType] of TDateTime;
    ///   FlgValue: array [1..4] of Boolean;
    ///   Value: array [1..4] of Double;
    ///   FlgValueDT: array [1..4] of Boolean;
    ///   ValueDT: array [1..4] of TDateTime;
    ///   FormulaActive: array [1..6] of Longint;
    ///   Formula: array [1..6] of string[200];
    ///   DummyI: array [1..4] of Longint;
    ///   DummyD: array [1..4] of Double;
    ///   DummyB: array [1..4] of Boolean;
    /// end;
    /// </summary>
    internal class TUnitDisplSettgData1
    {
        public const int Size = 1900;
	
        /// <summary>
        /// Each string is a length byte plus a fixed character area read in full; counting one byte
        /// per character, Name and AddName take 61 bytes each, Dim takes 25, each digital text 49
        /// and each formula 201.
        /// </summary>
        public TUnitDisplSettgData1(EndianBinaryReader br)
        {
            Modus = br.ReadInt16();
            byte len = br.ReadByte();
            Name = new string(br.ReadChars(60)).Substring(0, len);
            len = br.ReadByte();
            AddName = new string(br.ReadChars(60)).Substring(0, len);
            len = br.ReadByte();
            Dim = new string(br.ReadChars(24)).Substring(0, len);
            Komma = br.ReadInt16();
            LowerZoom = br.ReadDouble();
            UpperZoom = br.ReadDouble();
            len = br.ReadByte();
            DigTxtOn = new string(br.ReadChars(48)).Substring(0, len);
            len = br.ReadByte();
            DigTxtOff = new string(br.ReadChars(48)).Substring(0, len);
            DigFormat = br.ReadInt32();

            // Six availability flags are read, each four bytes, where nonzero means true.
            DataAvail = new bool[6];
            for (int i = 0; i < DataAvail.Length; i++)
            {
                DataAvail[i] = Convert.ToBoolean(br.ReadInt32());
            }

            // The 6 by 5 grid is read row by row: stream entry k goes to [k / 5, k % 5], so entry
            // 12 lands at [2, 2], and the 30 entries take 120 bytes.
            DataAvailAnlg = new bool[6,5];
            for (int i = 0; i <= DataAvailAnlg.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= DataAvailAnlg.GetUpperBound(1); j++)
                {
                    DataAvailAnlg[i, j] = Convert.ToBoolean(br.ReadInt32());
                }
            }

            // TimeFrom and TimeTo each hold six OLE Automation dates, 48 bytes per array, and
            // FromOADate throws ArgumentException for values outside the DateTime range.
            TimeFrom = new DateTime[6];
            for (int i = 0; i < TimeFrom.Length; i++)
            {
                TimeFrom[i] = System.DateTime.FromOADate(br.ReadDouble());
            }

            TimeTo = new DateTime[6];
            for (int i = 0; i < TimeTo.Length; i++)
            {
                TimeTo[i] = System.DateTime.FromOADate(br.ReadDouble());
            }

            // FlgValue, Value, FlgValueDT and ValueDT are read as four separate arrays of four:
            // all four flags come before all four values, and they are not interleaved in pairs.
            FlgValue = new bool[4];
            for (int i = 0; i < FlgValue.Length; i++)
            {
                FlgValue[i] = Convert.ToBoolean(br.ReadInt32());
            }

            Value = new double[4];
            for (int i = 0; i < Value.Length; i++)
            {
                Value[i] = br.ReadDouble();
            }

            FlgValueDT = new bool[4];
            for (int i = 0; i < FlgValueDT.Length; i++)
            {
                FlgValueDT[i] = Convert.ToBoolean(br.ReadInt32());
            }

            ValueDT = new DateTime[4];
            for (int i = 0; i < ValueDT.Length; i++)
            {
                ValueDT[i] = System.DateTime.FromOADate(br.ReadDouble());
            }

            // FormulaActive holds six raw 32-bit ints read before the six formula strings, and
            // both arrays are filled in the same index order.
            FormulaActive = new int[6];
            for (int i = 0; i < FormulaActive.Length; i++)
            {
                FormulaActive[i] = br.ReadInt32();
            }

            Formula = new string[6];
            for (int i = 0; i < Formula.Length; i++)
            {
                // Each formula is a length byte plus 200 characters, and a prefix above 200 makes
                // Substring throw ArgumentOutOfRangeException.
                len = br.ReadByte();
                Formula[i] = new string(br.ReadChars(200)).Substring(0, len);
            }

            // The trailing DummyI, DummyD and DummyB arrays take 16, 32 and 16 bytes, and their
            // values are stored as read.
            DummyI = new int[4];
            for (int i = 0; i < DummyI.Length; i++)
            {
                DummyI[i] = br.ReadInt32();
            }

            DummyD = new double[4];
            for (int i = 0; i < DummyD.Length; i++)
            {
                DummyD[i] = br.ReadDouble();
            }

            DummyB = new bool[4];
            for (int i = 0; i < DummyB.Length; i++)
            {
                DummyB[i] = Convert.ToBoolean(br.ReadInt32());
            }
        }

        public Int16 Modus { get; set; }

        public string Name { get; set; }

        public string AddName { get; set; }

        public string Dim { get; set; }

        public Int16 Komma { get; set; }

        public double LowerZoom { get; set; }

        public double UpperZoom { get; set; }

        public string DigTxtOn { get; set; }

        public string DigTxtOff { get; set; }

        public int DigFormat { get; set; }

        public bool[] DataAvail { get; set; }

        public bool[,] DataAvailAnlg { get; set; }

        public DateTime[] TimeFrom { get; set; }

        public DateTime[] TimeTo { get; set; }

        public bool[] FlgValue { get; set; }

        public double[] Value { get; set; }

        public bool[] FlgValueDT { get; set; }

        public DateTime[] ValueDT { get; set; }

        public int[] FormulaActive { get; set; }

        public string[] Formula { get; set; }

        public int[] DummyI { get; set; }

        public double[] DummyD { get; set; }

        public bool[] DummyB { get; set; }
    }
}
