/*
 * Serves as the abstract base for recorder analog reports. It adds Counter, TotalCounter and five
 * RecorderDataBlockBase keys to DeviceAnalogReportBase. The copy constructor, ToString, Serialize
 * and Deserialize each let the base handle its part first and then handle these seven properties.
 * On the wire each key is widened to a 32-bit int, whatever its underlying type.
 */
using System;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports
{
    #region RecorderAnalogReportBaseClass

    public abstract class RecorderAnalogReport : DeviceAnalogReportBase
    {
        #region Constructor

        protected RecorderAnalogReport()
        {
        }

        /// <summary>
        /// The base copy comes first. The seven properties are then copied by value, since they are
        /// doubles and enums.
        /// </summary>
        protected RecorderAnalogReport(RecorderAnalogReport orig)
            : base(orig)
        {
            Counter = orig.Counter;
            TotalCounter = orig.TotalCounter;
            ValueState = orig.ValueState;
            ValueLimit = orig.ValueLimit;
            ValueType = orig.ValueType;
            CounterLimit = orig.CounterLimit;
            CounterState = orig.CounterState;
        }

        #endregion

        #region Properties

        public double Counter { get; internal set; }
        public RecorderDataBlockBase.ValueStateKeys CounterState { get; internal set; }
        public RecorderDataBlockBase.ValueLimitKeys CounterLimit { get; internal set; }
        public double TotalCounter { get; internal set; }
        public RecorderDataBlockBase.ValueTypeKeys ValueType { get; internal set; }
        public RecorderDataBlockBase.ValueStateKeys ValueState { get; internal set; }
        public RecorderDataBlockBase.ValueLimitKeys ValueLimit { get; internal set; }

        #endregion

        #region DataTransfer

        public override string ToString()
        {
            // CounterState is the last argument (index 7), but its placeholder is the third in the
            // text, so the output order differs from the argument order. A new argument needs
            // index 8.
            return string.Format("{0}, Counter: {1}, CounterLimit: {2}, CounterState: {7}, TotalCounter: {3}, ValueType: {4}, ValueState: {5}, ValueLimit: {6}",
                base.ToString(), Counter, CounterLimit, TotalCounter, ValueType, ValueState, ValueLimit, CounterState);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);

                // The wire order is Counter, TotalCounter, ValueType, ValueState, ValueLimit,
                // CounterLimit, CounterState, which differs from the order the properties are
                // declared in. Deserialize follows this wire order.
                sw.Write(Counter);
                sw.Write(TotalCounter);
                // Each enum goes out as a 4-byte int, so a round trip keeps any underlying value
                // that fits in an int.
                sw.Write((int)ValueType);
                sw.Write((int)ValueState);
                sw.Write((int)ValueLimit);
                sw.Write((int)CounterLimit);
                sw.Write((int)CounterState);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        /// <summary>
        /// Must read two doubles and then five Int32s, in the order Serialize wrote them.
        /// </summary>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);

                Counter = sr.ReadDouble();
                TotalCounter = sr.ReadDouble();
                // The cast does no range check, so an int with no matching member still becomes an
                // enum value.
                ValueType = (RecorderDataBlockBase.ValueTypeKeys)sr.ReadInt32();
                ValueState = (RecorderDataBlockBase.ValueStateKeys)sr.ReadInt32();
                ValueLimit = (RecorderDataBlockBase.ValueLimitKeys)sr.ReadInt32();
                CounterLimit = (RecorderDataBlockBase.ValueLimitKeys)sr.ReadInt32();
                CounterState = (RecorderDataBlockBase.ValueStateKeys)sr.ReadInt32();
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        #endregion
    }

    #endregion
}
