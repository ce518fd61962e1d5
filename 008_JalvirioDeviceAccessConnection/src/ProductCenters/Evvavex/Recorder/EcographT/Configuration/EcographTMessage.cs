/*
 * Message entry of this recorder's configuration, with no state of its own beyond
 * RecorderMessageBase. Clone goes through a private copy constructor so EcographTConfiguration can
 * deep-copy its Messages list as this type. Serialize and Deserialize delegate to the base and
 * discard SerializationException.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using System.Xml.Serialization;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Configuration
{
    /// <summary>
    /// This class implements a message of a Recorder E4.
    /// </summary>
    public sealed class EcographTMessage : RecorderMessageBase
    {
        public EcographTMessage()
        { }

        /// <summary>
        /// Copy constructor used by Clone; the base performs the copy.
        /// </summary>
        private EcographTMessage(EcographTMessage orig)
            : base(orig)
        { }
         
        /// <summary>
        /// EcographTConfiguration casts this result with as EcographTMessage, so it must keep
        /// returning this type or the copied list gets nulls.
        /// </summary>
        public override object Clone()
        {
            return new EcographTMessage(this);
        }

        /// <summary>
        /// Swallows SerializationException from the base, so a partial write goes unreported.
        /// </summary>
        public override void Serialize(Jalvirio.Shared.Serialization.SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
            }
            catch (SerializationException)
            {
            }
        }

        /// <summary>
        /// Swallows SerializationException, keeping whatever the base read before it failed.
        /// </summary>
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
