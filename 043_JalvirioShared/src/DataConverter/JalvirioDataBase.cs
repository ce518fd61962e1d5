/*
 * Holds one raw value in one of two forms, a caller-supplied string or a byte buffer with its byte
 * order, and turns it into text for subclasses that decode fixed-size binary layouts. The
 * constructors and Parse overloads each set exactly one of IsStringValue and IsByteBuffer, so
 * after any of them runs the flags mark which form is current. ToString(format, valueFormat)
 * returns the stored string unchanged in string mode, and otherwise it dispatches to the
 * subclass's hex or decimal formatter. Subclasses supply Size, and IsValid compares the buffer
 * length against it.
 */
using System;

namespace Jalvirio.Shared.DataConverter
{
    public abstract class JalvirioDataBase
    {
        protected JalvirioDataBase()
        {
        }

        protected JalvirioDataBase(string value, string format)
        {
            Format = format;
            StringValue = value;

            IsByteBuffer = false;
            IsStringValue = true;
        }

        protected JalvirioDataBase(byte[] value, bool isBigEndian)
        {
            ByteBuffer = value;

            IsByteBuffer = true;
            IsStringValue = false;

            IsBigEndian = isBigEndian;
        }

        public abstract long Size { get; }

        protected string StringValue { get; private set; }

        protected bool IsStringValue { get; private set; }

        protected byte[] ByteBuffer { get; private set; }

        protected bool IsByteBuffer { get; private set; }

        protected bool IsBigEndian { get; private set; }

        public abstract string ToString(ValueFormat valueFormat);

        public string ToString(string format, ValueFormat valueFormat)
        {
            return IsStringValue ? StringValue : GetStringVal(format, valueFormat);
        }

        private string GetStringVal(string format, ValueFormat valueFormat)
        {
            switch (valueFormat)
            {
                case ValueFormat.Hex:
                    return ToHexString(format);
                case ValueFormat.Dec:
                    return ToDecString(format);
                default:
                    throw new NotImplementedException("ToString");
            }
        }

        /// <summary>
        /// Null or empty input returns early and keeps whatever value, format and mode were set
        /// before.
        /// </summary>
        public virtual void Parse(string value, string format)
        {
            if (string.IsNullOrEmpty(value))
                return;

            StringValue = value;
            Format = format;
            IsByteBuffer = false;
            IsStringValue = true;
        }

        /// <summary>
        /// Only null is skipped here; an empty or wrongly sized array is stored and then fails
        /// IsValid.
        /// </summary>
        public virtual void Parse(byte[] value, bool isBigEndian)
        {
            if (value == null)
                return;

            ByteBuffer = value;
            IsBigEndian = isBigEndian;
            IsByteBuffer = true;
            IsStringValue = false;
        }

        public virtual bool IsValid
        {
            // A byte buffer is valid only when its length equals Size exactly, so a 4-byte array
            // fails for a 5-byte type. A default-constructed object has neither flag set and falls
            // to the string branch, where a null StringValue makes it invalid.
            get { return IsByteBuffer ? (ByteBuffer != null && ByteBuffer.Length == Size) : !string.IsNullOrEmpty(StringValue); }
        }

        public string Format { get; private set; }

        protected abstract string ToDecString(string format);

        protected abstract string ToHexString(string format);

        public abstract byte[] ToByteArray();

        public abstract string DefaultFormat { get; }
    }
}
