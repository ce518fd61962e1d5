/*
 * Returns a reversed copy of a byte array; null and empty input come back as the same reference.
 */
namespace Jalvirio.Shared.DataConverter
{
    public class JalvirioBitConverter
    {
        public static byte[] SwitchByteOrder(byte[] bytes)
        {
            if (bytes == null || bytes.Length <= 0)
            {
                return bytes;
            }
            
            byte[] switchedBytes = new byte[bytes.Length];
            int j = 0;
            // i reads from the end while j fills from the start, so {1,2,3} becomes {3,2,1}.
            for (int i = bytes.Length - 1; i >= 0; i--)
            {
                switchedBytes[j++] = bytes[i];
            }

            return switchedBytes;
        }
    }
}
