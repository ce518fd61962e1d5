/*
 * Extension helpers for enums, configurations, channel lists and string arrays. GetUIText uses the
 * enum member's name as the resource key in DeviceResourceManager, and it does this for only two
 * enum types. The other helpers test a return code for zero, check a configuration's exact runtime
 * type, find whether a numbered channel is active, and copy a string array in reverse order.
 */
#region

using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Resources;

#endregion

namespace Jalvirio.DeviceAccess.Connection.Shared
{
    public static class UITextExtensions
    {
        public static string GetUIText(this Enum e, DeviceResourceManager.CultureKeys culture)
        {
            // Any other enum type gives null, with no resource lookup.
            if (e is DeviceRecordData.MassStorageQuality || e is DeviceAccessCodes)
            {
                return DeviceResourceManager.Instance.GetString(e.ToString(), culture);
            }
            return null;
        }
    }

    public static class DeviceSharedExtensions
    {
        #region methods

        public static bool IsValid(this DeviceAccessCodes returnCode)
        {
            // Only the code with numeric value 0 counts as valid.
            return returnCode == (DeviceAccessCodes) 0;
        }

        public static bool IsValid<T>(this IDeviceConfiguration config)
        {
            // Needs an exact type match; a subclass of T gives false.
            return config != null && typeof (T) == config.GetType();
        }

        public static bool IsActiv(this List<IDeviceChannel> channels, int channelNr)
        {
            if (channels == null)
            {
                return false;
            }
            var i = 0;
            // The first channel with that number decides. A missing number or a null list gives
            // false.
            while (i < channels.Count)
            {
                if (channels[i].Number == channelNr)
                {
                    return channels[i].Activ;
                }

                i++;
            }
            return false;
        }

        public static String[] Reverse(this String[] strings)
        {
            if (strings == null)
            {
                return null;
            }
            int count = 0;
            String[] reversed = new String[strings.Length];
            // Example: {"a","b","c"} gives a new array {"c","b","a"}, and the input array is left
            // unchanged.
            for (int i = strings.Length - 1; i >= 0; i--)
            {
                reversed[count++] = strings[i];
            }
            return reversed;
        }

        #endregion
    }
}
