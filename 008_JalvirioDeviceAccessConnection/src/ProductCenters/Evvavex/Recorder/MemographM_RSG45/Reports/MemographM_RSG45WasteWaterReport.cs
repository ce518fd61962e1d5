/*
 * Holds a minimum and a maximum value for a channel, each with its timestamp and UTC offset, plus
 * a value state, on top of DeviceChannelReportBase. The private copy constructor copies all seven
 * values for Clone. Serialize writes, after the base data, the minimum value, time and offset
 * ticks, then the maximum value, time and offset ticks, then the state as an int. Deserialize
 * reads them back in the same order, so adding a field means changing both methods at the same
 * position. A SerializationException is caught and dropped, so fields after the failing read keep
 * their prior values.
 */
using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Reports
{
    /// <summary>
    /// MemographM_RSG45WasteWaterReport
    /// </summary>
    public sealed class MemographM_RSG45WasteWaterReport : DeviceChannelReportBase
    {
        /// <summary>
        /// 
        /// </summary>
        public double MinValue { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public DateTime MinTimeStamp { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public TimeSpan MinUTCOffset { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public double MaxValue { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public DateTime MaxTimeStamp { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public TimeSpan MaxUTCOffset { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public RecorderDataBlockBase.ValueStateKeys State { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public MemographM_RSG45WasteWaterReport() : base() { }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="orig"></param>
        private MemographM_RSG45WasteWaterReport(MemographM_RSG45WasteWaterReport orig)
            : base(orig)
        {
            MinValue = orig.MinValue;
            MinTimeStamp = orig.MinTimeStamp;
            // The two offsets have public setters while the other values are internal. They are
            // still copied here so that a clone keeps them.
            MinUTCOffset = orig.MinUTCOffset;
            MaxValue = orig.MaxValue;
            MaxTimeStamp = orig.MaxTimeStamp;
            MaxUTCOffset = orig.MaxUTCOffset;
            State = orig.State;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new MemographM_RSG45WasteWaterReport(this);
        }

        /// <summary>
        /// 
        /// </summary>
        public override string ToString()
        {
            // The two UTC offsets are left out of this text, although they are serialized.
            return string.Format("{0}, MinValue: {1}, MinTimeStamp: {2}, MaxValue: {3}, MaxTimeStamp: {4}, State: {5}", base.ToString(), MinValue, MinTimeStamp, MaxValue, MaxTimeStamp, State);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sw"></param>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(MinValue);
                sw.Write(MinTimeStamp);
                // A TimeSpan is stored as its Int64 tick count. For example, an offset of +2 hours
                // is 72,000,000,000 ticks, and Deserialize rebuilds it with new TimeSpan(ticks).
                sw.Write(MinUTCOffset.Ticks);
                sw.Write(MaxValue);
                sw.Write(MaxTimeStamp);
                sw.Write(MaxUTCOffset.Ticks);
                // The state goes last as an int. Deserialize casts it back from an Int32 read in
                // the same slot.
                sw.Write((int)State);
            }
            catch (System.Runtime.Serialization.SerializationException) { }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sr"></param>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                MinValue = sr.ReadDouble();
                MinTimeStamp = sr.ReadDateTime();
                // This must read the Int64 that Serialize wrote from MinUTCOffset.Ticks, between
                // the two DateTime values.
                MinUTCOffset = new TimeSpan(sr.ReadInt64());
                MaxValue = sr.ReadDouble();
                MaxTimeStamp = sr.ReadDateTime();
                MaxUTCOffset = new TimeSpan(sr.ReadInt64());
                State = (RecorderDataBlockBase.ValueStateKeys)sr.ReadInt32();
            }
            catch (System.Runtime.Serialization.SerializationException) { }
        }
    }
}
