/*
 * Parses the group-settings payload field by field in stream order: four 16-bit values, an Int32
 * flag, two length-prefixed 60-character labels and a final Int32.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    internal class TGroupSettgData
    {
        public TGroupSettgData(EndianBinaryReader br)
        {
            GroupNr = br.ReadInt16();
            ChType = br.ReadInt16();
            Channel = br.ReadInt16();
            DataType = br.ReadInt16();
            // Zero gives false and any other value gives true.
            Active = Convert.ToBoolean(br.ReadInt32());
            byte len = br.ReadByte();
            // All 60 characters are read whatever len is, so the next field starts at the right
            // place; only the first len are kept, and a len above 60 makes Substring throw.
            Llb1 = new string(br.ReadChars(60)).Substring(0, len);
            byte len2 = br.ReadByte();
            Llb2 = new string(br.ReadChars(60)).Substring(0, len2);
            Batch = br.ReadInt32();
        }

        public short GroupNr { get; set; }

        public short ChType { get; set; }

        public short Channel { get; set; }

        public short DataType { get; set; }

        public bool Active { get; set; }

        public string Llb1 { get; set; }

        public string Llb2 { get; set; }

        public int Batch { get; set; }
    }
}
