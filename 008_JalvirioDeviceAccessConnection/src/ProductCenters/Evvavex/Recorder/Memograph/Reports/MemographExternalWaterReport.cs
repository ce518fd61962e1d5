using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Reports
{
    /// <summary>Memograph ExternalWaterReport.</summary>
    public sealed class MemographExternalWaterReport : DeviceChannelReportBase
    {
        #region Construction / Destruction
        /// <summary>Initializes a new instance of the <see cref="MemographExternalWaterReport"/> class.</summary>
        public MemographExternalWaterReport()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="MemographExternalWaterReport"/> class.</summary>
        /// <param name="orig">The original.</param>
        private MemographExternalWaterReport(MemographExternalWaterReport orig)
            : base(orig)
        {
            Amount = orig.Amount;
            State = orig.State;
        }

        #endregion
        #region Public Properties

        /// <summary>Gets or sets the amount.</summary>
        public double Amount { get; internal set; }

        /// <summary>The value state keys <see cref="RecorderDataBlockBase.ValueStateKeys"/> STATE.</summary>
        public RecorderDataBlockBase.ValueStateKeys State { get; internal set; }

        #endregion
        #region Interface Member Functions
        /// <summary>Clones this instance.</summary>
        public override object Clone()
        {
            return new MemographExternalWaterReport(this);
        }
        #endregion

        #region Overrides
        /// <summary>Returns a string that represents the current object.</summary>
        public override string ToString()
        {
            return String.Format("{0}, Amount: {1}, State: {2}", base.ToString(), Amount, State);
        }

        /// <summary>Serializes the specified SerializationWriter.</summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(Amount);
                sw.Write((int)State);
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
                Amount = sr.ReadDouble();
                State = (RecorderDataBlockBase.ValueStateKeys)sr.ReadInt32();
            }
            catch (SerializationException)
            {
            }
        }

        #endregion
    } // of class MemographExternalWaterReport

} // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Reports
