/*
 * Adds an Input selection to the recorder math channel for this device family and carries it
 * through cloning and block serialization. Clone uses the private copy constructor, which copies
 * the base fields and then Input. Serialize appends Input as an int after all base fields, and
 * Deserialize reads it back last.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Channels
{
    public sealed class MemographM_RSG45MathChannel : RecorderMathChannel
    {
        public MemographM_RSG45MathChannel ()
        {
        }

        private MemographM_RSG45MathChannel(MemographM_RSG45MathChannel orig) : base(orig)
        {
            Input = orig.Input;
        }

        /// <summary>
        /// Uses the MathChannelInput enum nested in RecorderMathChannel, whose None member is -1.
        /// </summary>
        public MathChannelInput Input
        {
            get;
            internal set;
        }

        public override object Clone()
        {
            return new MemographM_RSG45MathChannel(this);
        }

        #region Block Serialization

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                // Stored as its numeric value: Energy is written as 2 and None as -1, and
                // Deserialize casts whatever int it reads back to MathChannelInput.
                sw.Write((int)Input);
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
                Input = (MathChannelInput)sr.ReadInt32();
            }
            catch(SerializationException)
            {
            }
        }
        #endregion
    }
}
