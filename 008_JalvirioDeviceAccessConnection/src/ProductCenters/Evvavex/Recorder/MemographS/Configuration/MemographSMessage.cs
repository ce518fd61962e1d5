/*
 * Adds no data of its own to the base recorder message. It supplies cloning through a private copy
 * constructor, and it wraps base serialization so that a SerializationException is swallowed and
 * never reaches the caller.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Configuration
{
    public sealed class MemographSMessage : RecorderMessageBase
    {
        #region constructors
        public MemographSMessage()
        {
        }

        /// <summary>
        /// Only Clone calls this constructor; all copying is done by the base copy constructor.
        /// </summary>
        private MemographSMessage(MemographSMessage orig)
            : base(orig)
        {
        }
        #endregion

        #region override methods
        public override object Clone()
        {
            return new MemographSMessage(this);
        }

        public override void Serialize(SerializationWriter sw)
        {
            // Any other exception type still reaches the caller.
            try
            {
                base.Serialize(sw);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }
        #endregion
    }
}
