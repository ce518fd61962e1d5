/*
 * Reads the 42-byte auto-print block, which has the layout of TAutoExportSettg without the
 * ChannelMode short: 4+2+32+4 = 42.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TAutoPrint = record
    ///  Enabled :Boolean;      // 42 bytes
    ///  Mode:      SmallInt;
    ///  DataType: array [TStoreDataType] of Boolean;
    ///  Dummy: Longint;
    /// end; 
    /// </summary>
    internal class TAutoPrint
    {
        public const int Size = 42;
	
        public TAutoPrint(EndianBinaryReader br)
        {
            Enabled = Convert.ToBoolean(br.ReadInt32());
            Mode =  br.ReadInt16();
            // Each of the eight flags is a four-byte integer where nonzero means true, so this
            // loop consumes 32 bytes before Dummy.
            DataType = new bool[8];
            for (var i = 0; i < DataType.Length; i++)
            {
                DataType[i] = Convert.ToBoolean(br.ReadInt32());
            }
            Dummy = br.ReadInt32();
        }
	
        public bool Enabled { get; set; }

        public Int16 Mode { get; set; }

        public bool[] DataType { get; set; }

        public Int32 Dummy { get; set; }
    }
}
