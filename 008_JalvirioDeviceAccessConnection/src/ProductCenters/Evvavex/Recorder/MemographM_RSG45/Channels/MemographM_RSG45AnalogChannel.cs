/*
 * Adds a measured-value type, MwTyp, to the recorder analog channel for this device family and
 * carries it through cloning and block serialization. Clone goes through the private copy
 * constructor, which lets the base copy its own fields before MwTyp is copied. Serialize writes
 * all base fields first and then MwTyp as an int, and Deserialize reads them back in that same
 * order.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Channels
{
    public sealed class MemographM_RSG45AnalogChannel : RecorderAnalogChannel
    {
        public MemographM_RSG45AnalogChannel ()
        {
        }

        /// <summary>
        /// The base constructor runs first and copies the inherited fields; only MwTyp is copied
        /// here.
        /// </summary>
        private MemographM_RSG45AnalogChannel(MemographM_RSG45AnalogChannel orig) : base(orig)
        {
            MwTyp = orig.MwTyp;
        }

        public AnalogMwTyp MwTyp
        {
            get;
            internal set;
        }

        public override object Clone()
        {
            return new MemographM_RSG45AnalogChannel(this);
        }

        #region Block Serialization

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                // Stored as its int value; Deserialize casts that int back without checking that
                // it is a defined AnalogMwTyp member.
                sw.Write((int)MwTyp);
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
                MwTyp = (AnalogMwTyp)sr.ReadInt32();
            }
            catch(SerializationException)
            {
            }
        }
        #endregion
    }
}
