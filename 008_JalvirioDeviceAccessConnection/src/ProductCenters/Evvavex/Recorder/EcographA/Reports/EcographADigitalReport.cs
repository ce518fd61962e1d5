/*
 * Concrete digital report type for this recorder model that adds no fields to
 * RecorderDigitalReport. Cloning and serialization delegate entirely to the base class, so the
 * serialized layout is the base layout unchanged.
 */
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Reports
{
    public sealed class EcographADigitalReport : RecorderDigitalReport
    {
        #region Construction
        public EcographADigitalReport()
        {
        }

        private EcographADigitalReport(EcographADigitalReport orig)
            : base(orig)
        {
        }
        #endregion

        #region ICloneable Methods
        public override object Clone()
        {
            // Constructing through this type's private copy constructor makes the clone an
            // EcographADigitalReport. What gets copied is decided by RecorderDigitalReport's copy
            // constructor.
            return new EcographADigitalReport(this);
        }
        #endregion

        #region ISerializable Methods
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
            }
            catch (SerializationException ex)
            {
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
            }
            catch (SerializationException ex)
            {
            }
        }
        #endregion
    }
}
