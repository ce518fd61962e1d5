using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Reports
{
    /// <summary>Memograph S WasteWaterReport.</summary>
    public sealed class MemographSWasteWaterReport : DeviceChannelReportBase
    {
        #region Construction / Destruction
        /// <summary>Initializes a new instance of the <see cref="MemographSWasteWaterReport"/> class.</summary>
        public MemographSWasteWaterReport()
        {
        }

        /// <summary>Memograph S WasteWaterReport.</summary>
        /// <param name="orig">The original.</param>
        private MemographSWasteWaterReport(MemographSWasteWaterReport orig)
            : base(orig)
        {
            MinValue = orig.MinValue;
            MinTimeStamp = orig.MinTimeStamp;
            MaxValue = orig.MaxValue;
            MaxTimeStamp = orig.MaxTimeStamp;
            State = orig.State;
        }

        #endregion
        #region Public Properties

        /// <summary>Gets or sets the minimum value.</summary>
        public double MinValue { get; internal set; }

        /// <summary>Gets or sets the minimum time stamp.</summary>
        public DateTime MinTimeStamp { get; internal set; }

        /// <summary>Gets or sets the maximum value.</summary>
        public double MaxValue { get; internal set; }

        /// <summary>Gets or sets the maximum time stamp.</summary>
        public DateTime MaxTimeStamp { get; internal set; }

        /// <summary>The value state keys <see cref="RecorderDataBlockBase.ValueStateKeys"/> STATE.</summary>
        public RecorderDataBlockBase.ValueStateKeys State { get; internal set; }

        #endregion
        #region Interface Member Functions
        /// <summary>Clones this instance.</summary>
        public override object Clone()
        {
            return new MemographSWasteWaterReport(this);
        }
        #endregion

        #region Overrides
        /// <summary>Returns a string that represents the current object.</summary>
        public override string ToString()
        {
            return String.Format("{0}, MinValue: {1}, MinTimeStamp: {2}, MaxValue: {3}, MaxTimeStamp: {4}, State: {5}",
                base.ToString(), this.MinValue, this.MinTimeStamp, this.MaxValue, this.MaxTimeStamp, this.State);
        }

        /// <summary>Serializes the specified SerializationWriter.</summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(this.MinValue);
                sw.Write(this.MinTimeStamp);
                sw.Write(this.MaxValue);
                sw.Write(this.MaxTimeStamp);
                sw.Write((int)this.State);
            }
            catch (SerializationException)
            {
            }
        }

        /// <summary>Deserializes the specified SerializationReader.</summary>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                this.MinValue = sr.ReadDouble();
                this.MinTimeStamp = sr.ReadDateTime();
                this.MaxValue = sr.ReadDouble();
                this.MaxTimeStamp = sr.ReadDateTime();
                this.State = (RecorderDataBlockBase.ValueStateKeys)sr.ReadInt32();
            }
            catch (SerializationException)
            {
            }
        }

        #endregion
    }
}
