/*
 * Decodes a 48-byte analog sample in stream order from the shared reader: an OLE Automation
 * timestamp, a channel, a four-byte boolean, flags and four doubles (8+2+4+2+32 = 48).
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TAnalogRec = record
    ///   // FDateTime   : TDateTime  (Value)
    ///   // FChannel    : SmallInt;
    ///   // FAddHour    : Boolean;
    ///   // FFlags      : Word;
    ///   // FInstantValue: Double;
    ///   // FAvValue        : double;
    ///   // FMinValue       : Double;
    ///   // FMaxValue       : Double;
    /// //  end;
    /// // 48 bytes
    /// </summary>
	
    internal class TAnalogRec
    {
        public const int Size = 48;
	
        public TAnalogRec(EndianBinaryReader br)
        {
            // FromOADate treats the double as a count of days whose fraction is the time of day,
            // so a fraction of 0.5 adds twelve hours; a value outside the DateTime range makes it
            // throw ArgumentException.
            TDateTime = System.DateTime.FromOADate(br.ReadDouble());
            Channel = br.ReadInt16();
            // The flag takes four bytes here, and any nonzero value becomes true.
            AddHour = Convert.ToBoolean(br.ReadInt32());
            Flags = br.ReadUInt16();
	
            InstantValue = br.ReadDouble();
            AvValue = br.ReadDouble();
            MinValue = br.ReadDouble();
            MaxValue = br.ReadDouble();
        }
	
        public DateTime TDateTime { get; set; }

        public short Channel { get; set; }

        public bool AddHour { get; set; }

        public ushort Flags { get; set; }

        public double InstantValue { get; set; }

        public double AvValue { get; set; }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }
    }
}
