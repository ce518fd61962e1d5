/*
 * Encodes values in a layout that SerializationReader must read in the same order. Each value
 * passed to WriteObject is preceded by a 7-bit encoded type token, and the first use of a type
 * also writes its name. The token dictionary grows with each new type and is the state the reader
 * rebuilds. Objects that implement IFastSerializer write their own fields through this writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace Jalvirio.Shared.Serialization
{
    /// <summary>
    /// Binary writer for <see cref="IFastSerializer"/> objects. The stream begins with the version
    /// given to the constructor; strings, byte arrays and versions may be null; objects and list
    /// elements carry their type, so that <see cref="SerializationReader"/> can create them again.
    /// </summary>
    public class SerializationWriter : BinaryWriter
    {
        /// <summary>
        /// Maps each type to its token, numbered from 1 in order of first use; 0 is kept for null.
        /// </summary>
        private readonly Dictionary<Type, int> types = new Dictionary<Type, int>();

        public SerializationWriter(Stream stream, Version version)
            : base(stream, Encoding.UTF8)
        {
            // Written first as a nullable string, so the reader's constructor can consume it.
            Write(version);
        }

        public override void Write(string value)
        {
            // The base calls keep the flag and the text out of this override. Null becomes the
            // single byte 0, and "ab" becomes 1, then the length 2 and the two UTF-8 bytes.
            base.Write(value != null);
            if (value != null)
            {
                base.Write(value);
            }
        }

        public override void Write(byte[] buffer)
        {
            // A length of -1 stands for null; base.Write(buffer) writes the bytes raw, whereas
            // calling Write here would recurse into this override.
            base.Write(buffer != null ? buffer.Length : -1);
            if (buffer != null)
            {
                base.Write(buffer);
            }
        }

        public void Write(DateTime value)
        {
            // ToBinary keeps the Kind, so a UTC time reads back as UTC.
            base.Write(value.ToBinary());
        }

        public void Write(Guid value)
        {
            // base.Write writes the 16 bytes raw, without the length that this class adds to byte
            // arrays.
            base.Write(value.ToByteArray());
        }

        public void Write(Version value)
        {
            Write(value != null ? value.ToString() : null);
        }

        public void Write(IFastSerializer value)
        {
            WriteObject(value);
        }

        // List<T>, not IList<T>: C# would prefer this method to the override Write(byte[]) for arrays.
        public void Write<T>(List<T> values)
        {
            // Each element carries its own type token, so a list may mix subtypes and null
            // entries.
            base.Write(values != null ? values.Count : -1);
            if (values != null)
            {
                foreach (T value in values)
                {
                    WriteObject(value);
                }
            }
        }

        public void WriteObject(object value)
        {
            if (value == null)
            {
                Write7BitEncodedInt(0);
                return;
            }

            Type type = value.GetType();
            int token;
            if (types.TryGetValue(type, out token))
            {
                Write7BitEncodedInt(token);
            }
            else
            {
                token = types.Count + 1;
                types.Add(type, token);
                Write7BitEncodedInt(token);
                // The namespace-qualified name plus the simple assembly name, without a version,
                // which is a form Type.GetType can resolve in the reader.
                Write(type.FullName + ", " + type.Assembly.GetName().Name);
            }

            IFastSerializer fastSerializer = value as IFastSerializer;
            if (fastSerializer != null)
            {
                fastSerializer.Serialize(this);
                return;
            }

            // Enums reach these cases through their underlying type code; for an enum based on
            // byte, only one byte is written.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: base.Write(Convert.ToBoolean(value)); break;
                case TypeCode.Char: base.Write(Convert.ToChar(value)); break;
                case TypeCode.SByte: base.Write(Convert.ToSByte(value)); break;
                case TypeCode.Byte: base.Write(Convert.ToByte(value)); break;
                case TypeCode.Int16: base.Write(Convert.ToInt16(value)); break;
                case TypeCode.UInt16: base.Write(Convert.ToUInt16(value)); break;
                case TypeCode.Int32: base.Write(Convert.ToInt32(value)); break;
                case TypeCode.UInt32: base.Write(Convert.ToUInt32(value)); break;
                case TypeCode.Int64: base.Write(Convert.ToInt64(value)); break;
                case TypeCode.UInt64: base.Write(Convert.ToUInt64(value)); break;
                case TypeCode.Single: base.Write(Convert.ToSingle(value)); break;
                case TypeCode.Double: base.Write(Convert.ToDouble(value)); break;
                case TypeCode.Decimal: base.Write(Convert.ToDecimal(value)); break;
                case TypeCode.DateTime: Write((DateTime)value); break;
                case TypeCode.String: Write((string)value); break;
                default:
                    if (value is Guid)
                    {
                        Write((Guid)value);
                        break;
                    }
                    throw new SerializationException("SerializationWriter cannot write an object of type " + type.FullName);
            }
        }
    }
}
