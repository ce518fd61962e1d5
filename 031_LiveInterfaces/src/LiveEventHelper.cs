using System;
using System.Reflection;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// Helpers for the events of the live data classes.
	/// </summary>
	public static class LiveEventHelper
	{
		/// <summary>
		/// Removes every handler from the events of the specified object.
		/// </summary>
		/// <param name="target">The object.</param>
		public static void RemoveAllEventHandlers(object target)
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
