using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Messages
{
    /// <summary>
    /// Memograph S TextMessage.
    /// </summary>
    public sealed class MemographSTextMessage : RecorderTextMessage
    {
        #region Construction / Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographSTextMessage"/> class.
        /// </summary>
        public MemographSTextMessage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographSTextMessage"/> class.
        /// </summary>
        /// <param name="orig">The one to copy from.</param>
        private MemographSTextMessage(MemographSTextMessage orig)
            : base(orig)
        {
            Reserve = orig.Reserve;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Reserve.
        /// </summary>
        public string Reserve { get; internal set; }

        #endregion
        #region Public Methods

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new MemographSTextMessage(this);
        }

        /// <summary>
        /// Serializes the specified SerializationWriter.
        /// </summary>
        /// <param name="sw">The sw.</param>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(Reserve);
            }
            catch (SerializationException)
            {
            }
        }

        /// <summary>
        /// Deserializes the specified SerializationReader.
        /// </summary>
        /// <param name="sr">The sr.</param>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);             
                Reserve = sr.ReadString();
            }
            catch (SerializationException)
            {
            }
        }

        #endregion
    } // of class MemographSTextMessage

} // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Messages
