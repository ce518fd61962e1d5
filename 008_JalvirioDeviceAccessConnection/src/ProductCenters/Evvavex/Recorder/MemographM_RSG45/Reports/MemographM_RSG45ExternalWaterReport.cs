/*
 * Holds one measured amount and its value state on top of DeviceChannelReportBase. Clone goes
 * through the private copy constructor, which copies both values after the base has copied its
 * own. Serialize writes the base data, then Amount as a double, then State as an int, and
 * Deserialize reads them back in that same order, so the two must stay in step. A
 * SerializationException in either direction is caught and dropped, and any field not yet read
 * keeps its earlier value.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Reports
{
    /// <summary>
    /// MemographM_RSG45ExternalWaterReport
    /// </summary>
    public sealed class MemographM_RSG45ExternalWaterReport : DeviceChannelReportBase
    {
        /// <summary>
        /// 
        /// </summary>
        public double Amount { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public RecorderDataBlockBase.ValueStateKeys State { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public MemographM_RSG45ExternalWaterReport() : base() { }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="orig"></param>
        private MemographM_RSG45ExternalWaterReport(MemographM_RSG45ExternalWaterReport orig)
            : base(orig)
        {
            // The base constructor has already copied the inherited channel data, so only the two
            // values added here are copied.
            Amount = orig.Amount;
            State = orig.State;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new MemographM_RSG45ExternalWaterReport(this);
        }

        /// <summary>
        /// 
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, Amount: {1}, State: {2}", base.ToString(), Amount, State);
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
                // The stream order is base data, then double, then int. Deserialize must read in
                // exactly this order.
                sw.Write(Amount);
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
                Amount = sr.ReadDouble();
                // Any int is cast to the enum without a check, so a stored number with no named
                // member stays as that raw number.
                State = (RecorderDataBlockBase.ValueStateKeys)sr.ReadInt32();
            }
            catch (System.Runtime.Serialization.SerializationException) { }
        }
    }
}
