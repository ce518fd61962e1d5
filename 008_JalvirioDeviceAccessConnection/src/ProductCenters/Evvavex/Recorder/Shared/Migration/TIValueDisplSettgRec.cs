/*
 * Reads one display record with a fixed layout: two Int32 flags, an Int32 color, two doubles for
 * the zoom range, then five Int32 values. With 4-byte integers and 8-byte doubles that is 8 + 4 +
 * 16 + 20 = 48 bytes.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// Instantaneous value display.
    /// </summary>
    internal class TIValueDisplSettgRec
    {
        public TIValueDisplSettgRec(EndianBinaryReader br)
        {
            // Both flags are stored as Int32, and Convert.ToBoolean turns zero into false and any
            // other value into true.
            ChShow = Convert.ToBoolean(br.ReadInt32());
            ChActive = Convert.ToBoolean(br.ReadInt32());
            Color = br.ReadInt32();
            LowerZoom = br.ReadDouble();
            UpperZoom = br.ReadDouble();
            DrawNo = br.ReadInt32();
            PosX = br.ReadInt32();
            PosY = br.ReadInt32();
            DType = br.ReadInt32();
            // Dummy is still read so the stream moves past the last four bytes of the record.
            Dummy = br.ReadInt32();
        }

        public bool ChShow { get; set; }

        public bool ChActive { get; set; }

        public int Color { get; set; }

        public double LowerZoom { get; set; }

        public double UpperZoom { get; set; }

        public int DrawNo { get; set; }

        public int PosX { get; set; }

        public int PosY { get; set; }

        public int DType { get; set; }

        public int Dummy { get; set; }

    }
}
