/*
 * Computes a 16-bit CRC of a byte array with a 256-entry lookup table that each instance builds
 * once from the polynomial.
 */
namespace Jalvirio.Shared.CRC
{
    /// <summary>
    /// CRC-16 with the CCITT polynomial 0x1021, most significant bit first, no final XOR
    /// (with <see cref="InitialCrcValue.AllBits"/>: CRC-16/CCITT-FALSE, check value 0x29B1).
    /// </summary>
    public class CRC16Helper
    {
        private const ushort Polynomial = 0x1021;

        private readonly ushort[] table = new ushort[256];

        private readonly ushort initialValue;

        public enum InitialCrcValue
        {
            NonZero1 = 0xFFFF,
            AllBits = 0xFFFF
        }

        public CRC16Helper(InitialCrcValue initialValue)
        {
            this.initialValue = (ushort)initialValue;
            for (int i = 0; i < table.Length; i++)
            {
                ushort value = (ushort)(i << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    // Shifts left and folds in the polynomial whenever the top bit falls out; the
                    // ushort cast drops bit 16. For i = 1 the value reaches 0x8000 after seven
                    // shifts, so table[1] = 0x1021.
                    value = (value & 0x8000) != 0 ? (ushort)((value << 1) ^ Polynomial) : (ushort)(value << 1);
                }
                table[i] = value;
            }
        }

        public ushort ComputeChecksum(byte[] bytes)
        {
            ushort crc = initialValue;
            foreach (byte b in bytes)
            {
                // Indexes the table with the top CRC byte XOR the input byte; an empty array
                // returns the initial value unchanged.
                crc = (ushort)((crc << 8) ^ table[(crc >> 8) ^ b]);
            }
            return crc;
        }
    }
}
