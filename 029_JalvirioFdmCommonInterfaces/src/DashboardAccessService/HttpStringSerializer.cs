/*
 * Serializes strings to UTF-8 bytes and reads a stream back as text.
 */
using System;
using System.IO;
using System.Text;

namespace Jalvirio.Fdm.Common.Interfaces.DashboardAccessService
{
    /// <summary>
    /// Serializer for simple string objects.
    /// </summary>
    public class HttpStringSerializer : IHttpObjectSerializer
    {
        public byte[] Serialize(object obj)
        {
            try
            {
                // Anything other than a string, null included, yields null instead of bytes.
                if (!(obj is string))
                    return null;
                return Encoding.UTF8.GetBytes(obj as string);
            }
            catch (Exception)
            {
            }
            return null;
        }

        public T Deserialize<T>(Stream input)
        {
            using (StreamReader sr = new StreamReader(input))
            {
                // Reads to the end with StreamReader's default UTF-8 decoding, then disposes the
                // reader and with it the input stream. T must be string or a type such as object
                // that a string converts to, or the cast throws InvalidCastException.
                return (T)(object)sr.ReadToEnd();
            }
        }
    }
}
