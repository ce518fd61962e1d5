/*
 * Resolves each type named in a serialized logbook entry and throws a SerializationException for
 * any type that is unknown or not allowed, which stops the deserialization. IsAllowed peels array
 * and other element types, checks every generic argument recursively, and then judges the bare
 * type by its assembly: the block assembly, the unit assembly, or the core library.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Probenehmer
{
    using System;
    using System.Runtime.Serialization;

    using AutoRanging;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

    /// <summary>
    /// Restricts the types that may be bound while reading the blocks of a logbook entry: the blocks themselves,
    /// their units, and the plain values and generic collections they hold.
    /// </summary>
    internal sealed class LogbookBlockBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type.GetType gives null for a type it cannot find, and that type is refused like a
            // forbidden one.
            var type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type in logbook block data: " + typeName);
            }

            return type;
        }

        private static bool IsAllowed(Type type)
        {
            while (type.HasElementType)
            {
                type = type.GetElementType();
            }

            if (type.IsGenericType)
            {
                foreach (var argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }

                type = type.GetGenericTypeDefinition();
            }

            if (type.Assembly == typeof(IBlockBase).Assembly)
            {
                // A block-assembly type counts only if its namespace name starts with the
                // namespace of IBlockBase.
                return type.Namespace != null && type.Namespace.StartsWith(typeof(IBlockBase).Namespace, StringComparison.Ordinal);
            }

            if (type.Assembly == typeof(UnitId).Assembly)
            {
                return type.IsEnum;
            }

            if (type.Assembly != typeof(object).Assembly)
            {
                return false;
            }

            // After the generic step, Nullable<int> or List<string> arrive here as their generic
            // definitions, so they pass once their arguments have passed.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime)
                || type == typeof(decimal) || type == typeof(TimeSpan) || type == typeof(Guid)
                || type == typeof(Nullable<>)
                || (type.IsGenericTypeDefinition && type.Namespace == "System.Collections.Generic");
        }
    }
}
