using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Messages
{
    /// <summary>
    /// Memograph TextMessage.
    /// </summary>
    public sealed class MemographTextMessage : RecorderTextMessage
    {
        #region Construction / Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographTextMessage"/> class.
        /// </summary>
        public MemographTextMessage()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="MemographTextMessage"/> class.</summary>	
        /// <param name="orig">The orig.</param>
        private MemographTextMessage(MemographTextMessage orig)
            : base(orig)
        {
        }

        #endregion // Construction / Destruction
        #region Interface member functions
        /// <summary>Clones this instance.</summary>
        public override object Clone()
        {
            return new MemographTextMessage(this);
        }
        #endregion

        #region Overrides

        /// <summary>Serializes the specified SerializationWriter.</summary>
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

        /// <summary>Deserializes the specified SerializationReader.</summary>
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

        #endregion
    } // of class MemographTextMessage

} // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Messages
