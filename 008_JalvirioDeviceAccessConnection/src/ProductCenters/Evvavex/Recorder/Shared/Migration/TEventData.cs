/*
 * Reads one event record followed by its CRC-32 block check. The base constructor checksums the
 * 125 data bytes and restores the position, TEventRec then parses them, and the next uint becomes
 * TBcc. A stream shorter than 125 bytes fails in the base constructor with EndOfStreamException
 * before any field is parsed.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TEventRec = record
    ///   DtTime: TDateTime; StartDt: TDateTime; Channel: SmallInt; AddHour: Boolean; Flags: Word;
    ///   EvtType: SmallInt; EvtNr: Word; EvtPeriod: Cardinal; EvtValueD1: Double; EvtValueD2: Double;
    ///   EvtTxt: string[76];
    /// end; // 125 Byte
    /// </summary>
    internal class TEventRec
    {
        public const int Size = 125;

        public TEventRec(EndianBinaryReader br)
        {
            DateTime = System.DateTime.FromOADate(br.ReadDouble());
            StartDateTime = System.DateTime.FromOADate(br.ReadDouble());
            Channel = br.ReadInt16();
            AddHour = Convert.ToBoolean(br.ReadInt32());
            Flags = br.ReadUInt16();
            EvtType = br.ReadInt16();
            EvtNr = br.ReadUInt16();
            EvtPeriod = br.ReadUInt32();
            EvtValueD1 = br.ReadDouble();
            EvtValueD2 = br.ReadDouble();
            // The fixed fields above take 48 bytes; with one byte per character, this length byte
            // and the 76 characters bring the record to 125.
            byte len = br.ReadByte();
            // All 76 characters are read so the stream stays aligned; the length byte, capped at
            // 76, sets how many are kept, e.g. 5 keeps the first 5.
            EvtTxt = new string(br.ReadChars(76)).Substring(0, Math.Min((int)len, 76));
        }

        public DateTime DateTime { get; set; }

        public DateTime StartDateTime { get; set; }

        public short Channel { get; set; }

        public bool AddHour { get; set; }

        public ushort Flags { get; set; }

        public short EvtType { get; set; }

        public ushort EvtNr { get; set; }

        public uint EvtPeriod { get; set; }

        public double EvtValueD1 { get; set; }

        public double EvtValueD2 { get; set; }

        public string EvtTxt { get; set; }
    }

    internal class TEventData : TDataBase
    {
        public const int Size = 129;

        public TEventData(EndianBinaryReader br)
            : base(br, TEventRec.Size)
        {
            Data = new TEventRec(br);
            TBcc = br.ReadUInt32();
        }

        public TEventRec Data { get; set; }
    }
}
