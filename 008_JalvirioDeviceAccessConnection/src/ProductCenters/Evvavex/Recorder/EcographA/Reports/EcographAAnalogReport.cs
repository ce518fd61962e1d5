/*
 * Concrete analog report type for this recorder model that adds no fields to RecorderAnalogReport.
 * Cloning and serialization pass straight through to the base class, so the serialized layout is
 * exactly the base layout.
 */
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Reports
{
    public sealed class EcographAAnalogReport : RecorderAnalogReport
    {
        #region Construction
        public EcographAAnalogReport()
        {
        }

        private EcographAAnalogReport(EcographAAnalogReport orig)
            : base(orig)
        {
        }
        #endregion

        #region ICloneable Methods
        public override object Clone()
        {
            // Building the copy through this type's own constructor makes the clone an
            // EcographAAnalogReport. Any state it carries is copied by RecorderAnalogReport's copy
            // constructor.
            return new EcographAAnalogReport(this);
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
