/*
 * Holds a recorder text message with no fields of its own. Construction, cloning and serialization
 * all pass straight to RecorderTextMessage, so its wire form is the base form unchanged.
 */
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Messages
{
    #region MemographM_RSG45TextMessageClass

    public sealed class MemographM_RSG45TextMessage : RecorderTextMessage
    {
        #region Constructor

        public MemographM_RSG45TextMessage()
        {
        }

        /// <summary>
        /// Takes a RecorderTextMessage, and the base copy constructor copies IsHour25,
        /// IsSavedLater, Reference and the DeviceMessageBase part.
        /// </summary>
        private MemographM_RSG45TextMessage(RecorderTextMessage orig)
            : base(orig)
        {
        }

        #endregion

        #region DataTransfer

        public override object Clone()
        {
            return new MemographM_RSG45TextMessage(this);
        }

        /// <summary>
        /// The base Serialize already catches SerializationException. This try adds no field writes
        /// and only wraps that call.
        /// </summary>
        public override void Serialize(SerializationWriter sw)
        {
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

    #endregion
}
