/*
 * Decodes a nine-byte record made of a 64-bit double followed by one extra byte, and prints both
 * parts. Parse(byte[], bool) checks the length through the base class and reverses the double's
 * bytes for big-endian input. It then sets DoubleValue and ByteValue for the formatters.
 */
using System;
using System.Text;

namespace Jalvirio.Shared.DataConverter
{
    public class JalvirioKFloat64 : JalvirioDataBase
    {
        public JalvirioKFloat64()
        {
        }

        public JalvirioKFloat64(string value, string format)
            : base(value, format)
        {
            string.IsNullOrEmpty(value);
        }

        public JalvirioKFloat64(byte[] value, bool isBigEndian)
            : base(value, isBigEndian)
        {
            if (value == null)
                return;

            Parse(value, isBigEndian);
        }

        public override long Size
        {
            // Eight double bytes plus one trailing byte; any other length fails IsValid.
            get { return 8 + 1; }
        }

        public double DoubleValue { get; private set; }

        public byte ByteValue { get; private set; }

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
            // An invalid buffer returns here and leaves the previous DoubleValue and ByteValue in
            // place.
            if (!IsValid)
                return;

            byte[] doubleBytes = new byte[8];
            Array.Copy(value, 0, doubleBytes, 0, 8);
            // Array.Reverse flips only the eight copied double bytes; BitConverter then reads them
            // in the machine's order.
            if (IsBigEndian)
                Array.Reverse(doubleBytes);
            DoubleValue = BitConverter.ToDouble(doubleBytes, 0);
            ByteValue = value[8];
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
            get { return "{0} - {1}"; }
        }

        protected override string ToDecString(string format)
        {
            StringBuilder strBuf = new StringBuilder();
            // {1} is filled with an empty string and the byte is appended after the formatted
            // text, so the byte always ends the result. With the default format, 2.5 and a byte of
            // 3 give "2.5 - 3".
            strBuf.Append(string.Format(format, DoubleValue, string.Empty));
            strBuf.Append(ByteValue);

            return strBuf.ToString();
        }

        protected override string ToHexString(string format)
        {
            StringBuilder strBuf = new StringBuilder();
            // The double's 64 raw bits are printed in hex, so the same values give
            // "4004000000000000 - 03".
            strBuf.Append(string.Format(format, BitConverter.DoubleToInt64Bits(DoubleValue).ToString("X02"), string.Empty));
            strBuf.Append(ByteValue.ToString("X02"));

            return strBuf.ToString();
        }
    }
}
