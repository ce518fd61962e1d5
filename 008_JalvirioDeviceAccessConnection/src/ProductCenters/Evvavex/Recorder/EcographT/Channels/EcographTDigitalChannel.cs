/*
 * Specializes RecorderDigitalChannel without adding state, so the base class holds all channel
 * data. Clone returns a new instance made by the private copy constructor, which keeps the copy's
 * runtime type as this sealed class. Both serialization overrides pass straight to the base and
 * swallow any SerializationException.
 */
using System.Xml.Serialization;

using Jalvirio.Shared.Serialization;

using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Communication.CDI;

using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Channels
{
    /// <summary>
    /// This class implements a digital channel of a Recorder E4
    /// </summary>
    public sealed class EcographTDigitalChannel : RecorderDigitalChannel
    {
        public EcographTDigitalChannel()
        { }

        /// <summary>
        /// Only Clone calls this, and the copy itself is done entirely by the base constructor
        /// since this body is empty.
        /// </summary>
        private EcographTDigitalChannel(EcographTDigitalChannel orig)
            : base(orig)
        { }

        public override object Clone()
        {
            return new EcographTDigitalChannel(this);
        }

        public override void Serialize(Jalvirio.Shared.Serialization.SerializationWriter sw)
        {
            // Any SerializationException from the base writer path is caught and dropped, so
            // callers never see it from this method.
            try
            {
                base.Serialize(sw);
            }
            catch (SerializationException)
            {
            }
        }
        public override void Deserialize(Jalvirio.Shared.Serialization.SerializationReader sr)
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
