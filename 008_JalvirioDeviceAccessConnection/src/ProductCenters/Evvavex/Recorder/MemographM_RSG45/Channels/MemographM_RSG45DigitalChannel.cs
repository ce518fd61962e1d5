/*
 * Gives this device family a concrete digital channel that adds no state of its own. Clone copies
 * through the base copy constructor, and Serialize and Deserialize only delegate to the recorder
 * digital channel, so the block layout is exactly the base layout.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Channels
{
    public sealed class MemographM_RSG45DigitalChannel : RecorderDigitalChannel
    {
        public MemographM_RSG45DigitalChannel()
        {
        }

        private MemographM_RSG45DigitalChannel(MemographM_RSG45DigitalChannel orig) : base(orig)
        {
        }

        public override object Clone()
        {
            return new MemographM_RSG45DigitalChannel(this);
        }

        #region Block Serialization

        /// <summary>
        /// A SerializationException that escapes the base call is caught here and ignored, so
        /// callers get no error from a failed write.
        /// </summary>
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
            catch(SerializationException)
            {
            }
        }
        #endregion
    }
}
