/*
 * Reads the 44-byte auto-export block: a four-byte boolean, two shorts, eight four-byte booleans
 * and a trailing int (4+2+2+32+4 = 44).
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TAutoExportSettg = record
    ///  Enabled  : Boolean;
    ///  Mode : SmallInt;
    ///  ChannelMode :SmallInt;
    ///  DataType: array [TStoreDataType] of Boolean;
    ///  Dummy : Longint;
    /// end; // size 44
    /// </summary>
    internal class TAutoExportSettg
    {
        public const int Size = 44;
	
        public TAutoExportSettg(EndianBinaryReader br)
        {
            Enabled = Convert.ToBoolean(br.ReadInt32());
            Mode = br.ReadInt16();
            ChannelMode = br.ReadInt16();
            // Eight entries are read at four bytes each, 32 bytes in all; changing the count
            // shifts Dummy and everything read after this block.
            DataType = new bool[8];
            for (int i = 0; i < DataType.Length; i++)
            {
                DataType[i] = Convert.ToBoolean(br.ReadInt32());
            }
            Dummy = br.ReadInt32();
        }
	
        public bool Enabled { get; set; }

        public short Mode { get; set; }

        public short ChannelMode { get; set; }

        public bool[] DataType { get; set; }

        public int Dummy { get; set; }

    }
}
