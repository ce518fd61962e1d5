/*
 * Event arguments that report an amount of data, optionally with a total, a file name and a
 * percent flag. The public constructors each fill a different subset of these fields. Every public
 * constructor except the error one records NoError. TotalAmount is -1 whenever no total is passed.
 * IsPercentValue is only set through its internal setter, the private copy constructor used by
 * Clone, or Deserialize. Serialization appends the four fields after the base fields.
 */
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.EventArguments
{
    public sealed class DeviceDataAmountEventArgs : DeviceClientEventArgBase
    {
        /// <summary>
        /// Chains to the amount constructor with 0, so the result reports NoError, Amount 0 and
        /// TotalAmount -1.
        /// </summary>
        public DeviceDataAmountEventArgs(uint eventId) : this(0, eventId) { }

        public DeviceDataAmountEventArgs(int amount, uint eventId)
            : base(DeviceAccessCodes.NoError_0x10000000, null, eventId)
        {
            Amount = amount;
            TotalAmount = -1;
        }

        public DeviceDataAmountEventArgs(string fileName, uint eventId)
            : base(DeviceAccessCodes.NoError_0x10000000, null, eventId)
        {
            FileName = fileName;
            TotalAmount = -1;
        }

        public DeviceDataAmountEventArgs(string fileName, int amount, uint eventId)
            : base(DeviceAccessCodes.NoError_0x10000000, null, eventId)
        {
            Amount = amount;
            TotalAmount = -1;
            FileName = fileName;
        }

        public DeviceDataAmountEventArgs(int amount, long totalAmount, uint eventId)
            : base(DeviceAccessCodes.NoError_0x10000000, null, eventId)
        {
            Amount = amount;
            TotalAmount = totalAmount;
        }

        /// <summary>
        /// The error constructor leaves Amount at 0 and FileName null.
        /// </summary>
        public DeviceDataAmountEventArgs(DeviceAccessCodes errorKey, string errorMessage, uint eventId)
            : base(errorKey, errorMessage, eventId)
        {
            TotalAmount = -1;
        }

        public DeviceDataAmountEventArgs(string fileName, int amount, long totalAmount, uint eventId)
            : base(DeviceAccessCodes.NoError_0x10000000, null, eventId)
        {
            Amount = amount;
            TotalAmount = totalAmount;
            FileName = fileName;
        }

        /// <summary>
        /// Copies the base fields and then all four of its own, including IsPercentValue, which no
        /// public constructor sets. Clone relies on it to produce an independent event object.
        /// </summary>
        private DeviceDataAmountEventArgs(DeviceDataAmountEventArgs orig)
            : base(orig)
        {
            Amount = orig.Amount;
            TotalAmount = orig.TotalAmount;
            FileName = orig.FileName;
            IsPercentValue = orig.IsPercentValue;
        }

        public long TotalAmount { get; internal set; }

        public int Amount { get; internal set; }

        public bool IsPercentValue { get; internal set; }

        public string FileName { get; internal set; }

        public override object Clone()
        {
            return new DeviceDataAmountEventArgs(this);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                // Base fields go first, so a reader must call base.Deserialize before reading
                // Amount, TotalAmount, IsPercentValue and FileName.
                base.Serialize(sw);
                sw.Write(Amount);
                sw.Write(TotalAmount);
                sw.Write(IsPercentValue);
                sw.Write(FileName);
            }
            catch (System.Runtime.Serialization.SerializationException) { }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                // This must mirror Serialize exactly. An Int32, an Int64, a Boolean and a string
                // follow the base fields, and a SerializationException leaves the remaining fields
                // at their previous values.
                base.Deserialize(sr);
                Amount = sr.ReadInt32();
                TotalAmount = sr.ReadInt64();
                IsPercentValue = sr.ReadBoolean();
                FileName = sr.ReadString();
            }
            catch (System.Runtime.Serialization.SerializationException) { }
        }
    } // DeviceDataAmountEventArgs
}
