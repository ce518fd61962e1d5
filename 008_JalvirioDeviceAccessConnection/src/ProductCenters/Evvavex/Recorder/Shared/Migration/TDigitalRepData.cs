/*
 * Reads one digital report record and its block check. The base constructor checksums the 32 data
 * bytes and rewinds the stream, TDigitalRepRec reads the same bytes back field by field, and the
 * following uint is stored in TBcc for IsValid.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TDigitalRepRec = record
    ///   DtTime: TDateTime; StartDt: TDateTime; Channel: SmallInt; AddHour: Boolean; Flags: Word; Value: Double;
    /// end; // 32 Byte
    /// </summary>
    internal class TDigitalRepRec
    {
        public const int Size = 32;

        /// <summary>
        /// The field reads add up to Size, 8 + 8 + 2 + 4 + 2 + 8 = 32 bytes, so the stream ends
        /// right at the block check.
        /// </summary>
        public TDigitalRepRec(EndianBinaryReader br)
        {
            DateTime = System.DateTime.FromOADate(br.ReadDouble());
            StartDateTime = System.DateTime.FromOADate(br.ReadDouble());
            Channel = br.ReadInt16();
            AddHour = Convert.ToBoolean(br.ReadInt32());
            Flags = br.ReadUInt16();
            Value = br.ReadDouble();
        }

        public DateTime DateTime { get; set; }

        public DateTime StartDateTime { get; set; }

        public short Channel { get; set; }

        public bool AddHour { get; set; }

        public ushort Flags { get; set; }

        public double Value { get; set; }
    }

    internal class TDigitalRepData : TDataBase
    {
        public const int Size = 36;

        public TDigitalRepData(EndianBinaryReader br)
            : base(br, TDigitalRepRec.Size)
        {
            Data = new TDigitalRepRec(br);
            TBcc = br.ReadUInt32();
        }

        public TDigitalRepRec Data { get; set; }
    }
}
