using System;
using System.Reflection;

namespace Jalvirio.DeviceAccess.Common
{
    /// <summary>
    /// Helpers for the events of the device access classes.
    /// </summary>
    public static class EventHelper
    {
        /// <summary>
        /// Removes every handler from the events of the specified object.
        /// </summary>
        /// <param name="target">The object.</param>
        public static void RemoveAllEventHandlers(this object target)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (EventInfo info in type.GetEvents(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    FieldInfo field = type.GetField(info.Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                    if (field != null && typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(target, null);
                    }
                }
            }
        }
    }
}
