/*
 * Holds the bytes of an address and renders them as dotted text. Parse(byte[]) lets the base class
 * validate the input, reverses the whole array when IsBigEndian is set and copies each byte into
 * buffer, which only that method fills. The "{0}." default format is the separator the decimal and
 * hex writers put between bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Jalvirio.Shared.DataConverter
{
    public class JalvirioIPAddress : JalvirioDataBase
    {
        private readonly List<byte> buffer = new List<byte>(4);

        public JalvirioIPAddress()
        {
        }

        public JalvirioIPAddress(string value, string format)
            : base(value, format)
        {
            string.IsNullOrEmpty(value);
        }

        public JalvirioIPAddress(byte[] value, bool isBigEndian)
            : base(value, isBigEndian)
        {
            if (value == null)
                return;

            Parse(value, isBigEndian);
        }

        public override long Size
        {
            // Uses the list's capacity, not its count: it starts at 4 and is not reduced by the
            // Clear in Parse.
            get { return buffer.Capacity; }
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
            buffer.Clear();
            if (!IsValid)
                return;

            // Reverses all bytes at once, so big-endian {1,0,168,192} is stored as {192,168,0,1}.
            value = IsBigEndian ? JalvirioBitConverter.SwitchByteOrder(value) : value;
            for (int i = 0; i < value.Length; i++)
            {
                buffer.Add(value[i]);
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
            get { return "{0}."; }
        }

        protected override string ToDecString(string format)
        {
            StringBuilder strBuf = new StringBuilder();
            for (int i = 0; i < buffer.Count; i++)
            {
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
            StringBuilder strBuf = new StringBuilder();
            for (int i = 0; i < buffer.Count; i++)
            {
                if (i < (buffer.Count - 1))
                {
                    // X02 pads each byte to two hex digits, so the same bytes give "C0.A8.00.01".
                    strBuf.Append(string.Format(format, buffer[i].ToString("X02")));
                }
                else
                {
                    strBuf.Append(buffer[i].ToString("X02"));
                }
            }

            return strBuf.ToString();
        }
    }
}
