/*
 * Reads the identifier block of the import/export header: an OLE Automation date stored as a
 * double, two unsigned 32-bit values and a signed Int32.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    internal class TImpExpId
    {
        public TImpExpId(Jalvirio.Shared.IO.EndianBinaryReader br)
        {
            // FromOADate throws ArgumentException when the double is outside its supported date
            // range.
            Date = DateTime.FromOADate(br.ReadDouble());
            DataId = br.ReadUInt32();
            DiskNo = br.ReadUInt32();
            Tag = br.ReadInt32();
        }

        public DateTime Date { get; private set; }

        public UInt32 DataId { get; private set; }

        public UInt32 DiskNo { get; private set; }

        public Int32 Tag { get; private set; }

        /// <summary>
        /// 20 = 8 bytes for the double + 3 × 4 bytes for the integers.
        /// </summary>
        public const int Size = 20;
    }
}
