using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// IntegratedRepRec = record
    ///   DtTime: TDateTime; StartDt: TDateTime; Channel: SmallInt; AddHour: Boolean; Flags: Word; Value: Double;
    /// end; // 32 Byte
    /// </summary>
    internal class IntegratedRepRec
    {
        public const int Size = 32;

        public IntegratedRepRec(EndianBinaryReader br)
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

    internal class IntegratedRepData : TDataBase
    {
        public const int Size = 36;

        public IntegratedRepData(EndianBinaryReader br)
            : base(br, IntegratedRepRec.Size)
        {
            Data = new IntegratedRepRec(br);
            TBcc = br.ReadUInt32();
        }

        public IntegratedRepRec Data { get; set; }

        /// <summary>
        /// Set when the report has been taken into an analog report.
        /// </summary>
        public bool IsAlreadyImported { get; set; }

        public string Key
        {
            get { return CreateKey(Data.Channel, Data.StartDateTime, Data.DateTime); }
        }

        public static string CreateKey(short channel, DateTime start, DateTime stop)
        {
            return channel + "_" + start.Ticks + "_" + stop.Ticks;
        }
    }
}
