/*
 * Maps between enum members, their numeric values and their Description attributes through
 * reflection; both static methods are synchronized on the same type, so calls to them run one at a
 * time.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Jalvirio.Shared.Enumeration
{
    public class EnumHelper
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Enum GetKeyByValue(Type enumType, long value)
        {
            if (enumType == null)
                return null;

            Array values = Enum.GetValues(enumType);
            for (int i = 0; i < values.Length; i++)
            {
                // Linear scan returning the first member in GetValues order with that value; no
                // match or a null type gives null.
                if ((int)values.GetValue(i) == value)
                    return (Enum)values.GetValue(i);
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static string GetDescriptionByKey(Enum key)
        {
            if(key == null)
            {
                return string.Empty;
            }
            FieldInfo fi = key.GetType().GetField(key.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Falls back to the member name when no Description attribute is present.
            return attributes.Length > 0 ? attributes[0].Description : key.ToString();
        }
    }
}
