/*
 * Decodes a SerializationWriter stream in the order it was written: a leading version, then the
 * values the caller reads one by one, with null strings, arrays and lists marked by a flag or a
 * length of -1. Objects are rebuilt from type tokens. The list of types seen so far has to stay in
 * step with the writer's dictionary, so every object written must be read, in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace Jalvirio.Shared.Serialization
{
    /// <summary>
    /// Reads back what a <see cref="SerializationWriter"/> wrote, value by value in the same order.
    /// </summary>
    public class SerializationReader : BinaryReader
    {
        /// <summary>
        /// Position token - 1 holds the type that token was introduced with, in order of first
        /// appearance.
        /// </summary>
        private readonly List<Type> types = new List<Type>();

        public SerializationReader(Stream stream)
            : base(stream, Encoding.UTF8)
        {
            try
            {
                // The version that the writer put first; an empty stream (empty settings) has none.
                ReadVersion();
            }
            catch (EndOfStreamException)
            {
            }
        }

        public override string ReadString()
        {
            // A false flag, written for null, comes first; otherwise the base length-prefixed
            // UTF-8 string follows. Type names and versions also come through this override.
            return base.ReadBoolean() ? base.ReadString() : null;
        }

        public byte[] ReadByteArray()
        {
            int length = ReadInt32();
            // A length of -1 marks null; ReadBytes may return fewer bytes at the end of the stream
            // without throwing.
            return length < 0 ? null : ReadBytes(length);
        }

        public DateTime ReadDateTime()
        {
            return DateTime.FromBinary(ReadInt64());
        }

        public Guid ReadGuid()
        {
            // The 16 raw bytes have no length prefix; if the stream ends early, the short array
            // makes the Guid constructor throw.
            return new Guid(ReadBytes(16));
        }

        public Version ReadVersion()
        {
            string value = ReadString();
            return value != null ? new Version(value) : null;
        }

        public List<T> ReadList<T>()
        {
            int count = ReadInt32();
            if (count < 0)
            {
                return null;
            }

            List<T> list = new List<T>(count);
            for (int i = 0; i < count; i++)
            {
                list.Add((T)ReadObject(typeof(T)));
            }
            return list;
        }

        public object ReadObject(Type type)
        {
            // Token 0 is null, types.Count + 1 introduces a new type whose name follows, and a
            // smaller token reuses a known type. Example: a first string reads 1 and its type
            // name, a second string reads only 1, and a following int reads 2 and its name.
            int token = Read7BitEncodedInt();
            if (token == 0)
            {
                return null;
            }

            if (token == types.Count + 1)
            {
                string typeName = ReadString();
                Type storedType = Type.GetType(typeName, false);
                if (storedType == null)
                {
                    throw new SerializationException("Unknown type in stream: " + typeName);
                }
                types.Add(storedType);
            }
            else if (token > types.Count)
            {
                throw new SerializationException("Invalid type token in stream: " + token);
            }

            Type objectType = types[token - 1];
            if (typeof(IFastSerializer).IsAssignableFrom(objectType))
            {
                // The true argument also allows a non-public parameterless constructor; the object
                // then fills itself from the stream.
                IFastSerializer value = (IFastSerializer)Activator.CreateInstance(objectType, true);
                value.Deserialize(this);
                return value;
            }

            object result;
            switch (Type.GetTypeCode(objectType))
            {
                case TypeCode.Boolean: result = ReadBoolean(); break;
                case TypeCode.Char: result = ReadChar(); break;
                case TypeCode.SByte: result = ReadSByte(); break;
                case TypeCode.Byte: result = ReadByte(); break;
                case TypeCode.Int16: result = ReadInt16(); break;
                case TypeCode.UInt16: result = ReadUInt16(); break;
                case TypeCode.Int32: result = ReadInt32(); break;
                case TypeCode.UInt32: result = ReadUInt32(); break;
                case TypeCode.Int64: result = ReadInt64(); break;
                case TypeCode.UInt64: result = ReadUInt64(); break;
                case TypeCode.Single: result = ReadSingle(); break;
                case TypeCode.Double: result = ReadDouble(); break;
                case TypeCode.Decimal: result = ReadDecimal(); break;
                case TypeCode.DateTime: return ReadDateTime();
                case TypeCode.String: return ReadString();
                default:
                    if (objectType == typeof(Guid))
                    {
                        return ReadGuid();
                    }
                    throw new SerializationException("SerializationReader cannot read an object of type " + objectType.FullName);
            }
            // For an enum, GetTypeCode gives the underlying type, so the number read is turned
            // back into the enum value here.
            return objectType.IsEnum ? Enum.ToObject(objectType, result) : result;
        }
    }
}
