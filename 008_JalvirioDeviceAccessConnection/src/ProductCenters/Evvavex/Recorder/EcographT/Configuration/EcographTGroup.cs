using System.Xml.Serialization;
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;

using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Configuration
{
    /// <summary>
    /// This class implements a group of a Recorder E4.
    /// </summary>
    public sealed class EcographTGroup : RecorderGroupBase
    {
        public EcographTGroup()
        { }
        /// <summary> Initializes a new instance of the <see cref="EcographTGroup"/> class by copying values from the passed instance.</summary>
		/// <param name="orig">The instance from which to copy the values.</param>
        private EcographTGroup(EcographTGroup orig)
            : base(orig)
        { }

        public override object Clone()
        {
            return new EcographTGroup(this);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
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
            }
            catch (SerializationException)
            {
            }
        }
    }
}
