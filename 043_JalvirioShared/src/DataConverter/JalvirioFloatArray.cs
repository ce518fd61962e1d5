/*
 * Decodes raw bytes into 32-bit floats and renders them as separated decimal or hex text.
 * Parse(byte[]) lets the base class record the input and its validity, then turns each group of
 * four bytes into one float in buffer, the only place buffer is filled. ToString hands the "{0}|"
 * default format to the base ToString overload, while ToDecString and ToHexString apply their
 * format argument to every value except the last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Jalvirio.Shared.DataConverter
{
    public class JalvirioFloatArray : JalvirioDataBase
    {
        private readonly List<float> buffer = new List<float>(4);

        public JalvirioFloatArray()
        {
        }

        public JalvirioFloatArray(string value, string format)
            : base(value, format)
        {
            string.IsNullOrEmpty(value);
        }

        public JalvirioFloatArray(byte[] value, bool isBigEndian)
            : base(value, isBigEndian)
        {
            if (value == null)
                return;

            Parse(value, isBigEndian);
        }

        public override long Size
        {
            // Uses the list's capacity rather than its count, times four bytes per float; the
            // Clear in Parse does not shrink the capacity.
            get { return buffer.Capacity * 4; }
        }

        public float[] FloatValues
        {
            get { return buffer.ToArray(); }
        }

        public override string ToString(ValueFormat valueFormat)
        {
            return ToString(DefaultFormat, valueFormat);
        }

        public override string ToString()
        {
            return ToString(ValueFormat.Dec);
        }

        public override void Parse(byte[] value, bool isBigEndian)
        {
            base.Parse(value, isBigEndian);
            // Cleared before the validity check so invalid input leaves no floats from an earlier
            // Parse.
            buffer.Clear();
            if (!IsValid)
                return;

            // Steps four bytes at a time, so 8 input bytes yield two floats, from bytes 0-3 and
            // 4-7.
            for (int i = 0; i < value.Length; i += 4)
            {
                byte[] subValues = new[] {value[i], value[i + 1], value[i + 2], value[i + 3]};

                // BitConverter reads in the machine's byte order, so when IsBigEndian is set each
                // group is reversed before conversion.
                if (IsBigEndian)
                {
                    buffer.Add(BitConverter.ToSingle(JalvirioBitConverter.SwitchByteOrder(subValues), 0));
                }
                else
                {
                    buffer.Add(BitConverter.ToSingle(subValues, 0));
                }
            }
        }

        public override void Parse(string value, string format)
        {
            base.Parse(value, format);
            if (!IsValid)
                return;
        }

        public override byte[] ToByteArray()
        {
            throw new NotImplementedException();
        }

        public override string DefaultFormat
        {
            get { return "{0}|"; }
        }

        protected override string ToDecString(string format)
        {
            // Returns an empty string when the base's byte buffer is not a whole number of floats.
            if (ByteBuffer.Length % 4 != 0)
                return string.Empty;

            StringBuilder strBuf = new StringBuilder();
            for (int i = 0; i < buffer.Count; i++)
            {
                // Every float but the last goes through the separator format, so 1.5 and 2 give
                // "1.5|2" with no trailing separator.
                if (i < (buffer.Count - 1))
                {
                    strBuf.Append(string.Format(format, buffer[i]));
                }
                else
                {
                    strBuf.Append(buffer[i]);
                }
            }

            return strBuf.ToString();
        }

        protected override string ToHexString(string format)
        {
            if (ByteBuffer.Length % 4 != 0)
                return string.Empty;

            StringBuilder strBuf = new StringBuilder();
            for (int i = 0; i < buffer.Count; i++)
            {
                if (i < (buffer.Count - 1))
                {
                    // GetBytes then ToInt32 reinterprets the float's bits as an int in the same
                    // byte order, so 1.0f prints as 3F800000 and -1.0f as BF800000.
                    strBuf.Append(string.Format(format, BitConverter.ToInt32(BitConverter.GetBytes(buffer[i]), 0).ToString("X02")));
                }
                else
                {
                    strBuf.Append(BitConverter.ToInt32(BitConverter.GetBytes(buffer[i]), 0).ToString("X02"));
                }
            }

            return strBuf.ToString();
        }
    }
}
