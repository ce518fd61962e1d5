/*
 * Decodes a five-byte record made of a 32-bit float followed by one extra byte, and prints both
 * parts. Parse(byte[], bool) checks the length through the base class, then sets FloatValue and
 * ByteValue. The decimal and hex formatters read those two properties.
 */
using System;
using System.Text;

namespace Jalvirio.Shared.DataConverter
{
    public class JalvirioKFloat32 : JalvirioDataBase
    {
        public JalvirioKFloat32()
        {
        }

        public JalvirioKFloat32(string value, string format)
            : base(value, format)
        {
            string.IsNullOrEmpty(value);
        }

        public JalvirioKFloat32(byte[] value, bool isBigEndian)
            : base(value, isBigEndian)
        {
            if (value == null)
                return;

            Parse(value, isBigEndian);
        }

        public override long Size
        {
            // Four float bytes plus one trailing byte; any other length fails IsValid.
            get { return 4 + 1; }
        }

        public float FloatValue { get; private set; }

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
            // On invalid input, FloatValue and ByteValue keep the values from the previous
            // successful parse.
            if (!IsValid)
                return;

            byte[] floatBytes = new byte[4];
            Array.Copy(value, floatBytes, 4);
            // The order switch applies only to the float bytes; the trailing byte sits at index 4
            // either way.
            floatBytes = IsBigEndian ? JalvirioBitConverter.SwitchByteOrder(floatBytes) : floatBytes;
            FloatValue = BitConverter.ToSingle(floatBytes, 0);
            ByteValue = value[4];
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
            // With the default format, a float of 1.5 and a byte of 7 print as "1.5 - 7".
            strBuf.Append(string.Format(format, FloatValue, ByteValue));

            return strBuf.ToString();
        }

        protected override string ToHexString(string format)
        {
            StringBuilder strBuf = new StringBuilder();
            // The float is shown by its raw bits, so the same values print as "3FC00000 - 07".
            strBuf.Append(string.Format(format, BitConverter.ToInt32(BitConverter.GetBytes(FloatValue), 0).ToString("X02"), ByteValue.ToString("X02")));

            return strBuf.ToString();
        }
    }
}
