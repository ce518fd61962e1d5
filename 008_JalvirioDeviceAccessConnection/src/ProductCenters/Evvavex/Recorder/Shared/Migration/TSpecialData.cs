using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TSpecialRec = record
    ///   DtTime: TDateTime; StartDt: TDateTime; Channel: SmallInt; AddHour: Boolean; Flags: Cardinal;
    ///   Value: array [0..3] of Double; Zeit: array [0..3] of TDateTime; Txt: array [0..2] of string[71];
    /// end; // 306 Byte
    /// </summary>
    internal class TSpecialRec
    {
        public const int Size = 306;

        public TSpecialRec(EndianBinaryReader br)
        {
            DateTime = System.DateTime.FromOADate(br.ReadDouble());
            StartDateTime = System.DateTime.FromOADate(br.ReadDouble());
            Channel = br.ReadInt16();
            AddHour = Convert.ToBoolean(br.ReadInt32());
            Flags = br.ReadUInt32();
            Value = new double[4];
            for (int i = 0; i < Value.Length; i++)
            {
                Value[i] = br.ReadDouble();
            }

            Zeit = new DateTime[4];
            for (int i = 0; i < Zeit.Length; i++)
            {
                Zeit[i] = System.DateTime.FromOADate(br.ReadDouble());
            }

            Txt = new string[3];
            for (int i = 0; i < Txt.Length; i++)
            {
                byte len = br.ReadByte();
                Txt[i] = new string(br.ReadChars(71)).Substring(0, Math.Min((int)len, 71));
            }
        }

        public DateTime DateTime { get; set; }

        public DateTime StartDateTime { get; set; }

        public short Channel { get; set; }

        public bool AddHour { get; set; }

        public uint Flags { get; set; }

        public double[] Value { get; set; }

        public DateTime[] Zeit { get; set; }

        public string[] Txt { get; set; }
    }

    /// <summary>
    /// The special records (integrations, batches, waste water) of the channels; isSpecial2 marks those of
    /// the second special store (sdtSpecial2).
    /// </summary>
    internal class TSpecialData : TDataBase
    {
        public const int Size = 310;

        public TSpecialData(EndianBinaryReader br, bool isSpecial2)
            : base(br, TSpecialRec.Size)
        {
            IsSpecial2 = isSpecial2;
            Data = new TSpecialRec(br);
            TBcc = br.ReadUInt32();
        }

        public TSpecialRec Data { get; set; }

        public bool IsSpecial2 { get; private set; }

        public string Key
        {
            get { return CreateKey(Data.Channel, Data.StartDateTime, Data.DateTime); }
        }

        public static string CreateKey(short channel, DateTime start, DateTime stop)
        {
            return channel + "_" + start.Ticks + "_" + stop.Ticks;
        }
    }

    /// <summary>
    /// The records of the third special store, which the import lists but doesn't read.
    /// </summary>
    internal class TSpecial3Data
    {
    }
}
