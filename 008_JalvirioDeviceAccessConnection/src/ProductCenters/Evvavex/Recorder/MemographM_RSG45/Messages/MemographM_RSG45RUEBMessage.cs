/*
 * Carries a recorder text message that holds several optional values: a channel number, a start
 * time with its UTC offset, a count named TimeSpan, a high value and an amount with their
 * dimension strings, and the number of decimal places. Each optional value has an Is…Available
 * flag stored beside it. Serialize writes every value whether or not its flag is set, so readers
 * must check the flags. The setters are internal, so code outside this assembly only reads these
 * messages, and Clone, Serialize and Deserialize keep the same set of fields.
 */
using System;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Messages
{
    #region MemographM_RSG45RUEBMessageClass

    public sealed class MemographM_RSG45RUEBMessage : RecorderTextMessage
    {
        #region Constructor

        public MemographM_RSG45RUEBMessage()
        {
            // Both timestamps start at a fixed early date instead of default(DateTime).
            TimeStamp = new DateTime(1800, 1, 1);
            StartTime = new DateTime(1800, 1, 1);
        }

        /// <summary>
        /// base(orig) copies the inherited text-message fields. This constructor copies the flags,
        /// the values and their dimension strings.
        /// </summary>
        private MemographM_RSG45RUEBMessage(MemographM_RSG45RUEBMessage orig)
            : base(orig)
        {
            DecimalPlaces = orig.DecimalPlaces;
            IsChannelNrAvailable = orig.IsChannelNrAvailable;
            IsHighValueAvailable = orig.IsHighValueAvailable;
            IsStartTimeAvailable = orig.IsStartTimeAvailable;
            IsTimspanAvailable = orig.IsTimspanAvailable;
            ChannelNr = orig.ChannelNr;
            StartTime = orig.StartTime;
            StartUTCOffset = orig.StartUTCOffset;
            TimeSpan = orig.TimeSpan;
            HighValue = orig.HighValue;
            HighValueDim = orig.HighValueDim;
            Amount = orig.Amount;
            AmountDim = orig.AmountDim;
            IsAmountAvailable = orig.IsAmountAvailable;
        }

        #endregion

        #region Properties

        public byte DecimalPlaces { get; internal set; }
        public bool IsStartTimeAvailable { get; internal set; }
        public bool IsHighValueAvailable { get; internal set; }
        public bool IsTimspanAvailable { get; internal set; }
        public bool IsChannelNrAvailable { get; internal set; }
        public bool IsAmountAvailable { get; internal set; }
        public ushort ChannelNr { get; internal set; }
        public DateTime StartTime { get; internal set; }
        public TimeSpan StartUTCOffset { get; internal set; }
        /// <summary>
        /// A ulong count that shares its name with System.TimeSpan. Inside this class a bare
        /// TimeSpan means this property, except where a type is expected, as in new TimeSpan(...)
        /// in Deserialize.
        /// </summary>
        public ulong TimeSpan { get; internal set; }
        public float HighValue { get; internal set; }
        public string HighValueDim { get; internal set; }
        public double Amount { get; internal set; }
        public string AmountDim { get; internal set; }

        #endregion

        #region DataTransfer

        public override object Clone()
        {
            return new MemographM_RSG45RUEBMessage(this);
        }

        public override string ToString()
        {
            return string.Format(
                "{0}, DecimalPlaces: {1}, IsStartTimeAvailable: {2}, IsHighValueAvailable: {3}, IsTimspanAvailable: {4}, IsChannelNrAvailable: {5}" +
                ", IsAmountAvailable: {6}, ChannelNr: {7}, StartTime: {8}, TimeSpan: {9}, HighValue: {10}, HighValueDim: {11}, Amount: {12}, AmountDim: {13}",
                base.ToString(),
                DecimalPlaces, IsStartTimeAvailable, IsHighValueAvailable, IsTimspanAvailable, IsChannelNrAvailable,
                IsAmountAvailable, ChannelNr, StartTime, TimeSpan, HighValue, HighValueDim, Amount, AmountDim);
        }

        /// <summary>
        /// The order written here is the order Deserialize reads: the flags first, then the
        /// numbers, then AmountDim before HighValueDim, then StartTime and the offset. This differs
        /// from the order in which the properties are declared.
        /// </summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);

                sw.Write(DecimalPlaces);
                sw.Write(IsStartTimeAvailable);
                sw.Write(IsHighValueAvailable);
                sw.Write(IsTimspanAvailable);
                sw.Write(IsChannelNrAvailable);
                sw.Write(IsAmountAvailable);
                sw.Write(ChannelNr);
                sw.Write(TimeSpan);
                sw.Write(HighValue);
                sw.Write(Amount);
                sw.Write(AmountDim);
                sw.Write(HighValueDim);
                sw.Write(StartTime);
                // The offset is stored as signed 64-bit ticks. For example, an offset of +01:00 is
                // written as 36,000,000,000.
                sw.Write(StartUTCOffset.Ticks);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        /// <summary>
        /// Each read must match the width used in Serialize: a byte, five booleans, a ushort, a
        /// ulong, a float, a double, two strings, a DateTime and an Int64.
        /// </summary>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);

                DecimalPlaces = sr.ReadByte();
                IsStartTimeAvailable = sr.ReadBoolean();
                IsHighValueAvailable = sr.ReadBoolean();
                IsTimspanAvailable = sr.ReadBoolean();
                IsChannelNrAvailable = sr.ReadBoolean();
                IsAmountAvailable = sr.ReadBoolean();
                ChannelNr = sr.ReadUInt16();
                TimeSpan = sr.ReadUInt64();
                HighValue = sr.ReadSingle();
                Amount = sr.ReadDouble();
                AmountDim = sr.ReadString();
                HighValueDim = sr.ReadString();
                StartTime = sr.ReadDateTime();
                // Here TimeSpan is the System type. Building it from the stored ticks gives back
                // the exact offset that was written.
                StartUTCOffset = new TimeSpan(sr.ReadInt64());
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        #endregion
    }

    #endregion
}
