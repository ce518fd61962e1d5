/*
 * Reads a 515-byte e-mail block, counting one byte per character: a mode byte, two length-prefixed
 * 254-character strings and an int (1+255+255+4 = 515).
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    ///  TEmailData = record
    ///  Mode : byte;
    ///  AdrTo : string[254];
    ///  AdrCc : string[254];
    ///  Dummy :Longint;
    /// end; //Size 515
    /// </summary>
    internal class TEmailData
    {
        public const int Size = 515;

        public TEmailData(EndianBinaryReader br)
        {
            Mode = (ReadWinConsts.TEmailMode)br.ReadByte();
            // All 254 characters are read to keep the stream aligned, and Substring keeps only the
            // first len of them; a prefix above 254 makes it throw ArgumentOutOfRangeException.
            byte len = br.ReadByte();
            AdrTo = new string(br.ReadChars(254)).Substring(0, len);
            len = br.ReadByte();
            AdrCc = new string(br.ReadChars(254)).Substring(0, len);
            Dummy = br.ReadInt32();
        }

        public ReadWinConsts.TEmailMode Mode { get; set; }

        public string AdrTo { get; set; }

        public string AdrCc { get; set; }

        public Int32 Dummy { get; set; }

    }
}
