/*
 * Computes the reflected 32-bit CRC of a file by streaming it through a 4096-byte buffer and a
 * lookup table that all instances share, built once.
 */
using System.IO;

namespace Jalvirio.Shared.CRC
{
    /// <summary>
    /// CRC-32 as used by zip and Ethernet (reflected polynomial 0xEDB88320, initial value and
    /// final XOR 0xFFFFFFFF; check value 0xCBF43926).
    /// </summary>
    public class CRC32
    {
        private static readonly uint[] Table = CreateTable();

        public uint ComputeFileHash(string fileName)
        {
            uint crc = 0xFFFFFFFF;
            // A missing file throws here; FileShare.Read lets other readers open the file while it
            // is being hashed.
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] buffer = new byte[4096];
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Only the count bytes read in this pass are hashed, so a short last block
                        // adds no stale bytes from the previous read.
                        crc = (crc >> 8) ^ Table[(crc ^ buffer[i]) & 0xFF];
                    }
                }
            }
            // Final inversion: an empty file leaves crc at 0xFFFFFFFF, so the result is 0.
            return ~crc;
        }

        private static uint[] CreateTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < table.Length; i++)
            {
                uint value = i;
                for (int bit = 0; bit < 8; bit++)
                {
                    value = (value & 1) != 0 ? (value >> 1) ^ 0xEDB88320 : value >> 1;
                }
                table[i] = value;
            }
            return table;
        }
    }
}
