/*
 * Reads a 57-byte automatic read-out schedule: three single-byte enum codes and two 16-bit values,
 * then five OLE Automation times, the last read-out time and a short (1+1+2+1+2+40+8+2 = 57).
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TAutoReadOutRec = record
    ///  Mode :byte;
    ///  DayofWeek : byte;
    ///  Day :Word;
    ///  Interval :byte;
    ///  TimeEnabled: Word;
    ///  Time: array [1.. 5] of TDateTime;
    ///  LastReadOut :TDateTime;
    ///  Flgs:  SmallInt;
    /// end;
    /// </summary>
    internal class TAutoReadOutRec
    {
        public const int Size = 57;
	
        public TAutoReadOutRec(EndianBinaryReader br)
        {
            // Bytes are cast straight to the ReadWinConsts enums; a value with no defined member
            // is kept as its raw number and is not rejected.
            Mode = (ReadWinConsts.TARMode)br.ReadByte();
            DayofWeek = (ReadWinConsts.TDayofWeek)br.ReadByte();
            Day = br.ReadUInt16();
            Interval = (ReadWinConsts.TARInterval)br.ReadByte();
            TimeEnabled = br.ReadUInt16();
            // Five consecutive eight-byte dates, 40 bytes, are read in index order.
            Time = new DateTime[5];
            for (var i = 0; i < Time.Length; i++)
            {
                Time[i] = System.DateTime.FromOADate(br.ReadDouble());
            }

            LastReadOut = System.DateTime.FromOADate(br.ReadDouble());
            Flgs = br.ReadInt16();	
        }

        public ReadWinConsts.TARMode Mode { get; set; }

        public ReadWinConsts.TDayofWeek DayofWeek { get; set; }

        public UInt16 Day { get; set; }

        public ReadWinConsts.TARInterval Interval { get; set; }

        public UInt16 TimeEnabled { get; set; }

        public DateTime[] Time { get; set; }

        public DateTime LastReadOut { get; set; }

        public Int16 Flgs { get; set; }
    }
}
