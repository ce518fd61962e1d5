/*
 * Reads the main import/export descriptor. A framed TUnitSetg comes first, then its stated size,
 * five four-byte booleans, six counts, and three spare booleans with three spare counts. After the
 * TUnitSetg the block takes 4+20+24+12+12 = 72 bytes.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    internal class TImpExpData
    {
        public TImpExpData(EndianBinaryReader br)
        {
            MainSettg = new TUnitSetg(br);
            // SizeMainSettg is only stored; the reader position here depends on what TUnitSetg
            // actually consumed, not on this value.
            SizeMainSettg = br.ReadUInt32();

            DBDisplSettg = Convert.ToBoolean(br.ReadInt32());
            DBIVSettg = Convert.ToBoolean(br.ReadInt32());
            DBGroup = Convert.ToBoolean(br.ReadInt32());
            DBExtSettg = Convert.ToBoolean(br.ReadInt32());
            DBUnitSettg = Convert.ToBoolean(br.ReadInt32());

            // The counts follow the flags in the same DisplSettg, IVSettg, Group, ExtSettg,
            // UnitSettg order, with CountDataIdx added last; each is a signed 32-bit value taken
            // as read, with no range check.
            CountDBDisplSettg = br.ReadInt32();
            CountDBIVSettg = br.ReadInt32();
            CountDBGroup = br.ReadInt32();
            CountDBExtSettg = br.ReadInt32();
            CountDBUnitSettg = br.ReadInt32();
            CountDataIdx = br.ReadInt32();

            DummySettg = new bool[3];
            for (int i = 0; i < 3; i++)
            {
                DummySettg[i] = Convert.ToBoolean(br.ReadInt32());
            }

            CountDummySettg = new int[3];
            for (int i = 0; i < 3; i++)
            {
                CountDummySettg[i] = br.ReadInt32();
            }
        }


        public TUnitSetg MainSettg { get; set; }

        public uint SizeMainSettg { get; set; }

        public bool DBDisplSettg { get; set; }

        public bool DBIVSettg { get; set; }

        public bool DBGroup { get; set; }

        public bool DBExtSettg { get; set; }

        public bool DBUnitSettg { get; set; }

        public int CountDBDisplSettg { get; set; }

        public int CountDBIVSettg { get; set; }

        public int CountDBGroup { get; set; }

        public int CountDBExtSettg { get; set; }

        public int CountDBUnitSettg { get; set; }

        public int CountDataIdx { get; set; }

        public bool[] DummySettg { get; set; }

        public int[] CountDummySettg { get; set; }
    }
}
