using System;

namespace Jalvirio.Shared.IO
{
    /// <summary>
    /// The byte order in which an <see cref="EndianBinaryReader"/> reads multi-byte values.
    /// </summary>
    public sealed class EndianBitConverter
    {
        public static readonly EndianBitConverter Big = new EndianBitConverter(false);

        public static readonly EndianBitConverter Little = new EndianBitConverter(true);

        private readonly bool isLittleEndian;

        private EndianBitConverter(bool isLittleEndian)
        {
            this.isLittleEndian = isLittleEndian;
        }

        /// <summary>
        /// Puts the bytes read from a stream into the byte order of this machine, in place.
        /// </summary>
        internal byte[] ToMachineOrder(byte[] bytes)
        {
            if (isLittleEndian != BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }
    }
}
