/*
 * Reads one digital record and its trailing CRC from the migration stream. The base constructor
 * first checksums the 16 data bytes and rewinds, TDigitalRec then parses those same bytes in field
 * order, and the 4 bytes after them become TBcc, which IsValid compares with the computed CRC.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TDigitalRec = record
    ///   DtTime: TDateTime; Channel: SmallInt; AddHour: Boolean; Value: Word;
    /// end; // 16 Byte
    /// </summary>
    internal class TDigitalRec
    {
        public const int Size = 16;

        public TDigitalRec(EndianBinaryReader br)
        {
            DateTime = System.DateTime.FromOADate(br.ReadDouble());
            Channel = br.ReadInt16();
            AddHour = Convert.ToBoolean(br.ReadInt32());
            Value = br.ReadUInt16();
        }

        public DateTime DateTime { get; set; }

        public short Channel { get; set; }

        public bool AddHour { get; set; }

        public ushort Value { get; set; }
    }

    internal class TDigitalData : TDataBase
    {
        /// <summary>
        /// 16 data bytes plus the 4-byte block check.
        /// </summary>
        public const int Size = 20;

        public TDigitalData(EndianBinaryReader br)
            : base(br, TDigitalRec.Size)
        {
            Data = new TDigitalRec(br);
            TBcc = br.ReadUInt32();
        }

        public TDigitalRec Data { get; set; }
    }
}
