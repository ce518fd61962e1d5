/*
 * Holds one channel's minimum and maximum readings from a Memograph waste-water report, each with
 * its time stamp, plus a value state, on top of the channel data kept by DeviceChannelReportBase.
 * Clone copies through a private copy constructor, and Serialize and Deserialize write and read
 * the fields in one fixed binary order that must stay the same in both.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Reports
{
    public sealed class MemographWasteWaterReport : DeviceChannelReportBase
    {
        public MemographWasteWaterReport() { }

        /// <summary>
        /// Base data is copied first, then the five own properties; a new property must be added
        /// here too or clones lose it.
        /// </summary>
        private MemographWasteWaterReport(MemographWasteWaterReport orig)
            : base(orig)
        {
            MinValue = orig.MinValue;
            MinTimeStamp = orig.MinTimeStamp;
            MaxValue = orig.MaxValue;
            MaxTimeStamp = orig.MaxTimeStamp;
            State = orig.State;
        }

        public double MinValue { get; internal set; }

        public DateTime MinTimeStamp { get; internal set; }

        public double MaxValue { get; internal set; }

        public DateTime MaxTimeStamp { get; internal set; }

        public RecorderDataBlockBase.ValueStateKeys State { get; internal set; }

        public override object Clone()
        {
            return new MemographWasteWaterReport(this);
        }

        public override string ToString()
        {
            return String.Format("{0}, MinValue: {1}, MinTimeStamp: {2}, MaxValue: {3}, MaxTimeStamp: {4}, State: {5}",
                base.ToString(),
                this.MinValue,
                this.MinTimeStamp,
                this.MaxValue,
                this.MaxTimeStamp,
                this.State);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                
                sw.Write(this.MinValue);
                sw.Write(this.MinTimeStamp);
                sw.Write(this.MaxValue);
                sw.Write(this.MaxTimeStamp);
                // The state is stored as its int value and cast back on reading, so renumbering
                // the enum changes what stored data reads as.
                sw.Write((int) this.State);
            }
            catch (SerializationException) { }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                // A SerializationException stops reading and is swallowed, leaving later
                // properties at their earlier values.
                base.Deserialize(sr);

                this.MinValue = sr.ReadDouble();
                this.MinTimeStamp = sr.ReadDateTime();
                this.MaxValue = sr.ReadDouble();
                this.MaxTimeStamp = sr.ReadDateTime();
                this.State = (RecorderDataBlockBase.ValueStateKeys) sr.ReadInt32();
            }
            catch (SerializationException) { }
        }
    }
}
