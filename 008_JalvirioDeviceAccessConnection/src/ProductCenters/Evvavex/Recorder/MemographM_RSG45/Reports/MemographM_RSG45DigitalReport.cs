/*
 * Provides a sealed recorder digital report that adds no data of its own, so cloning, text output
 * and serialization all rest on RecorderDigitalReport. The private copy constructor exists so that
 * Clone can return an instance of this exact type. Serialize and Deserialize only call the base
 * and drop any SerializationException.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Reports
{
    /// <summary>
    /// MemographM_RSG45DigitalReport
    /// </summary>
    public sealed class MemographM_RSG45DigitalReport : RecorderDigitalReport
    {
        /// <summary>
        /// 
        /// </summary>
        public MemographM_RSG45DigitalReport() : base() { }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="orig"></param>
        private MemographM_RSG45DigitalReport(RecorderDigitalReport orig)
            : base(orig)
        {

        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The cast selects the private constructor that takes a RecorderDigitalReport, so the
            // base copies TotalCounter, Limit and Mode into the new object.
            return new MemographM_RSG45DigitalReport((RecorderDigitalReport)this);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sw"></param>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                // Any SerializationException from the base is dropped here, so the caller gets no
                // sign of a partial write.
                base.Serialize(sw);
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
            }
            catch (System.Runtime.Serialization.SerializationException) { }
        }
    }
}
