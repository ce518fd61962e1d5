/*
 * Extends the recorder digital value with an IsHighSpeed flag, mirroring the analog value of this
 * device family. Clone uses the private copy constructor, which lets the base copy the inherited
 * fields before the flag. Serialize writes the flag after all base fields, and Deserialize reads
 * it back last in the same position.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Channels
{
    public sealed class MemographM_RSG45DigitalValue : RecorderDigitalValue
    {
        public MemographM_RSG45DigitalValue()
        {
        }

        private MemographM_RSG45DigitalValue(MemographM_RSG45DigitalValue orig) : base(orig)
        {
            IsHighSpeed = orig.IsHighSpeed;
        }

        #region "Properties"
        public bool IsHighSpeed
        {
            get;
            internal set;
        }
        #endregion

        #region Operations
        public override object Clone()
        {
            return new MemographM_RSG45DigitalValue(this);
        }

        #endregion

        #region Block Serialization
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                // Written after the bool Value and the ushort GroupId that the base classes add,
                // so it is the last item in this block.
                sw.Write(IsHighSpeed);
            }
            catch (SerializationException)
            {
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                // A SerializationException from this read is caught below and leaves IsHighSpeed
                // unchanged.
                IsHighSpeed = sr.ReadBoolean();
            }
            catch(SerializationException)
            {
            }
        }
        #endregion
    }
}
