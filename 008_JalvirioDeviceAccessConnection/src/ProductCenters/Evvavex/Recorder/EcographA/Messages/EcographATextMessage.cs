/*
 * Extends the shared recorder text message with one extra string, Reserve, and keeps it across
 * cloning and binary serialization. Clone goes through a private copy constructor, which copies
 * the base state first and then Reserve.
 */
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Messages
{
    public sealed class EcographATextMessage : RecorderTextMessage
    {
        #region Construction
        public EcographATextMessage()
        {
        }

        private EcographATextMessage(EcographATextMessage orig)
            : base(orig)
        {
            // Strings are immutable, so a plain assignment gives the clone its own value.
            Reserve = orig.Reserve;
        }
        #endregion

        #region IDM Methods
        public string Reserve { get; internal set; }
        #endregion

        #region ICloneable Methods
        public override object Clone()
        {
            return new EcographATextMessage(this);
        }
        #endregion

        #region ISerializable Methods
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                // Reserve is written after all base fields, and Deserialize reads it back from the
                // same position, so the two methods must change together.
                sw.Write(Reserve);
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
                Reserve = sr.ReadString();
            }
            catch (SerializationException ex)
            {
            }
        }
        #endregion
    }
}
