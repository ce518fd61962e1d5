/*
 * Decodes a 74-byte analog report record. It reads two timestamps, a channel, a four-byte boolean
 * and four-byte flags, then the instant and average values, then the minimum and the maximum, each
 * followed directly by its own timestamp. The byte count is 8+8+2+4+4+8+8+8+8+8+8 = 74.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    ///  TAnalogRepRec = record
    ///     DtTime : TDateTime;
    ///     StartDt : TDateTime;
    ///     Channel : SmallInt;
    ///     AddHour : Boolean;
    ///     Flags : Cardinal;
    ///     InstantValue : double;
    ///     AvValue : Double;
    ///     MinValue: Double;
    ///     MinDateTime: TDateTime;
    ///     MaxValue: Double;
    ///     MaxDateTime: TDateTime;
    ///  end;
    /// Größe 74 Byte
    /// </summary>
    internal class TAnalogRepRec
    {
        public const int Size = 74;
	
        public TAnalogRepRec(EndianBinaryReader br)
        {
            // Each TDateTime is an eight-byte OLE Automation date passed to FromOADate, which
            // throws ArgumentException for values outside the DateTime range.
            DateTime = System.DateTime.FromOADate(br.ReadDouble());
            StartDateTime = System.DateTime.FromOADate(br.ReadDouble());
            Channel = br.ReadInt16();
            AddHour = Convert.ToBoolean(br.ReadInt32());
            // Flags is four bytes here but two in TAnalogRec, so the read width must follow the
            // record type or every later field shifts.
            Flags = br.ReadUInt32();
	
            InstantValue = br.ReadDouble();
            AvValue = br.ReadDouble();
            MinValue = br.ReadDouble();
            MinDateTime = System.DateTime.FromOADate(br.ReadDouble());
            MaxValue = br.ReadDouble();
            MaxDateTime = System.DateTime.FromOADate(br.ReadDouble());
        }
	
        public DateTime DateTime { get; set; }

        public DateTime StartDateTime { get; set; }

        public short Channel { get; set; }

        public bool AddHour { get; set; }

        public uint Flags { get; set; }

        public double InstantValue { get; set; }

        public double AvValue { get; set; }

        public double MinValue { get; set; }

        public DateTime MinDateTime { get; set; }

        public double MaxValue { get; set; }

        public DateTime MaxDateTime { get; set; }
    }
}
