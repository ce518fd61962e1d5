/*
 * Recorder message type for the EcographT_RSG35 that adds no state of its own. Clone builds a new
 * instance through the private copy constructor. Both serialization methods hand straight to
 * RecorderMessageBase and catch any SerializationException, so the caller always sees a normal
 * return.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Configuration
{
    public sealed class EcographT_RSG35Message : RecorderMessageBase
    {

        public EcographT_RSG35Message ()
        {
            
        }
        private EcographT_RSG35Message(EcographT_RSG35Message orig) : base(orig)
        {

        }
        
        public override object Clone()
        {
            return new EcographT_RSG35Message(this);
        }

        #region Block Serialization

        public override void Serialize(SerializationWriter sw)
        {
            // A SerializationException from the base ends the call quietly, and callers get no
            // signal that the write stopped partway.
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
            catch (SerializationException)
            {
            }
        }
        #endregion      
        
    }
}
