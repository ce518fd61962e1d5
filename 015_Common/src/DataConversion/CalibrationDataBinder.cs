/*
 * Limits which types a formatter may create while deserializing: each requested type is resolved,
 * then checked recursively, and anything unresolvable or not allowed stops deserialization with an
 * exception.
 */
using System;
using System.Runtime.Serialization;

namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
    /// <summary>
    /// Binds only FDM's own types, primitives, strings and their arrays and generic collections while the database adapters read stored calibration data.
    /// </summary>
    public sealed class CalibrationDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Passing false makes an unresolvable name yield null rather than throw, so it reaches
            // the same exception as a disallowed type.
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException(typeName);
            }
            return type;
        }

        private static bool IsAllowed(Type type)
        {
            if (type.IsArray) return IsAllowed(type.GetElementType());
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)) return true;
            // Other non-generic types pass only if their namespace starts with "Jalvirio.".
            if (!type.IsGenericType) return IsJalvirio(type);
            Type definition = type.GetGenericTypeDefinition();
            // A generic type needs a Jalvirio, Nullable or System.Collections.Generic definition
            // and all-allowed arguments: List<int> passes, List<object> does not.
            if (!IsJalvirio(definition) && definition != typeof(Nullable<>) && definition.Namespace != "System.Collections.Generic") return false;
            foreach (Type argument in type.GetGenericArguments())
            {
                if (!IsAllowed(argument)) return false;
            }
            return true;
        }

        private static bool IsJalvirio(Type type)
        {
            return type.Namespace != null && type.Namespace.StartsWith("Jalvirio.", StringComparison.Ordinal);
        }
    }
}
