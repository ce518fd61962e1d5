/*
 * Has the same layout as TUnitSetupData but with a 255-character value field, giving 9+2+256+4 =
 * 271; it has no ToByteArray.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TUnitSetupDataNew = record
    ///   Adr: string[8];
    ///   Offset: SmallInt;
    ///   Value: string[255];
    ///   Dummy: Longint;
    /// end;  // size 271
    /// </summary>
    internal class TUnitSetupDataNew
    {
        public const int Size = 271;
	
        public TUnitSetupDataNew(EndianBinaryReader br)
        {
            byte len = br.ReadByte();
            Adr = new string(br.ReadChars(8)).Substring(0, len);
            Offset = br.ReadInt16();
            len = br.ReadByte();
            // A one-byte prefix cannot exceed 255, so Substring stays within the characters read
            // unless ReadChars returns fewer at the end of the stream.
            Value = new string(br.ReadChars(255)).Substring(0, len);

            Dummy = br.ReadInt32();
        }

        public string Adr { get; set; }

        public Int16 Offset { get; set; }

        public string Value { get; set; }

        public int Dummy { get; set; }
    }
}
