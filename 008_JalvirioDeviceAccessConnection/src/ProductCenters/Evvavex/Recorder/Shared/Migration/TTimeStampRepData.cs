/*
 * Reads one time-stamp report record and its trailing CRC. The base constructor checksums the 32
 * data bytes and rewinds, TTimeStampRepRec parses them, and the next uint becomes TBcc; IsValid is
 * false when the two differ.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TTimeStampRepRec = record
    ///   DtTime: TDateTime; StartDt: TDateTime; Channel: SmallInt; AddHour: Boolean; Flags: Word;
    ///   Count: Cardinal; Value: Cardinal;   // number and duration (s) of the limit failures
    /// end; // 32 Byte
    /// </summary>
    internal class TTimeStampRepRec
    {
        public const int Size = 32;

        /// <summary>
        /// Reads 8 + 8 + 2 + 4 + 2 + 4 + 4 = 32 bytes, matching Size and the length the base
        /// constructor checksummed.
        /// </summary>
        public TTimeStampRepRec(EndianBinaryReader br)
        {
            DateTime = System.DateTime.FromOADate(br.ReadDouble());
            StartDateTime = System.DateTime.FromOADate(br.ReadDouble());
            Channel = br.ReadInt16();
            AddHour = Convert.ToBoolean(br.ReadInt32());
            Flags = br.ReadUInt16();
            Count = br.ReadUInt32();
            Value = br.ReadUInt32();
        }

        public DateTime DateTime { get; set; }

        public DateTime StartDateTime { get; set; }

        public short Channel { get; set; }

        public bool AddHour { get; set; }

        public ushort Flags { get; set; }

        public uint Count { get; set; }

        public uint Value { get; set; }
    }

    internal class TTimeStampRepData : TDataBase
    {
        /// <summary>
        /// 32 data bytes plus the 4-byte block check.
        /// </summary>
        public const int Size = 36;

        public TTimeStampRepData(EndianBinaryReader br)
            : base(br, TTimeStampRepRec.Size)
        {
            Data = new TTimeStampRepRec(br);
            TBcc = br.ReadUInt32();
        }

        public TTimeStampRepRec Data { get; set; }
    }
}
