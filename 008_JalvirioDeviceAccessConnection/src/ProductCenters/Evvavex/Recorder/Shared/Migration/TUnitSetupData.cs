/*
 * Reads a 76-byte setup entry made of an address string, an offset, a value string and an int
 * (9+2+61+4 = 76), and can write it back out with ToByteArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TUnitSetupData = record
    ///   Adr: string[8];
    ///   Offset: SmallInt;
    ///   Value: string[60];
    ///   Dummy: Longint;
    /// end;  // size 76
    /// </summary>
    internal class TUnitSetupData
    {
        public const int Size = 76;
	
        public TUnitSetupData(EndianBinaryReader br)
        {
            byte len = br.ReadByte();
            Adr = new string(br.ReadChars(8)).Substring(0, len);
            Offset = br.ReadInt16();
            len = br.ReadByte();
            Value = new string(br.ReadChars(60)).Substring(0, len);

            Dummy = br.ReadInt32();
        }

        public string Adr { get; set; }

        public Int16 Offset { get; set; }

        public string Value { get; set; }

        public int Dummy { get; set; }

        /// <summary>
        /// Concatenates only the used characters of Adr and Value as ASCII, with no length prefixes
        /// or padding, and writes Offset and Dummy through BitConverter in machine byte order. The
        /// length therefore varies: Adr "A1" and Value "5" give 2+2+1+4 = 9 bytes. Characters
        /// outside ASCII become '?'.
        /// </summary>
        public byte[] ToByteArray()
        {
            var bytes = new List<byte>();
            
            bytes.AddRange(System.Text.Encoding.ASCII.GetBytes(Adr));
            bytes.AddRange(BitConverter.GetBytes(Offset));
            bytes.AddRange(System.Text.Encoding.ASCII.GetBytes(Value));
            bytes.AddRange(BitConverter.GetBytes(Dummy));
            
            return bytes.ToArray();
        }
    }
}
