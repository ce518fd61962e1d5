using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Common
{
    public static class DeviceAccessExtensions
    {
        public static bool IsNullOrEmpty(this byte[] data)
        {
            return data == null || data.Length == 0;
        }

        /// <summary>
        /// Adds the first <paramref name="count"/> bytes of <paramref name="data"/>.
        /// </summary>
        public static void AddRange(this List<byte> list, byte[] data, int count)
        {
            for (int i = 0; i < count && i < data.Length; i++)
            {
                list.Add(data[i]);
            }
        }
    }
}
