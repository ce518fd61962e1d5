/*
 * Parses an import/export header: a TImpExpId, a length-prefixed version in a 20-character field,
 * a disk count, a data size and a trailing unsigned value.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    internal class TImpExpDataHeader
    {
        public TImpExpDataHeader(Jalvirio.Shared.IO.EndianBinaryReader br)
        {
            Id = new TImpExpId(br);
            byte len = br.ReadByte();
            // GetCharString trims first, so a len larger than the trimmed text makes Substring
            // throw.
            Version = FileHelper.GetCharString(br, 20).Substring(0, len);
            CountDisk = br.ReadInt32();
            DataSize = br.ReadUInt32();
            Bcc = br.ReadUInt32();
        }

        public TImpExpId Id { get; private set; }

        public string Version { get; private set; }

        public Int32 CountDisk { get; private set; }

        public UInt32 DataSize { get; private set; }

        public UInt32 Bcc { get; private set; }

        /// <summary>
        /// 53 = 20 for TImpExpId + 1 length byte + 20 characters at one byte each + three 4-byte
        /// fields.
        /// </summary>
        public const int Size = 53;
    }
}
