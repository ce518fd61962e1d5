namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
    /// <summary>
    /// CRC-32 of the checksums stored with the database rows. The code gives no hint of a special variant,
    /// so this is the standard CRC-32 (reflected polynomial 0xEDB88320, initial value and final XOR 0xFFFFFFFF).
    /// </summary>
    public static class Crc32
    {
        private static readonly uint[] Table = CreateTable();

        /// <summary>
        /// Computes the CRC-32 of the given bytes.
        /// </summary>
        /// <param name="data">The bytes.</param>
        /// <returns>The checksum.</returns>
        public static uint Compute(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc = (crc >> 8) ^ Table[(crc ^ b) & 0xFF];
            }
            return ~crc;
        }

        private static uint[] CreateTable()
        {
            var table = new uint[256];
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
