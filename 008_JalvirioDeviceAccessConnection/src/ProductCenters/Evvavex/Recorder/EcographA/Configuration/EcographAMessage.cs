/*
 * Recorder message of this device type that adds no data of its own: the copy constructor only
 * runs the base copy, Clone returns such a copy, and serialization goes to the base class with any
 * SerializationException dropped.
 */
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Configuration
{
	#region Types
	public sealed class EcographAMessage : RecorderMessageBase
	{
		#region Konstruktoren
		public EcographAMessage()
			: base()
		{
		}

		EcographAMessage(EcographAMessage orig)
			: base(orig)
		{
		}
        #endregion

		#region IClonableCmdValue Members
		public override object Clone()
		{
			return new EcographAMessage(this);
        }
		#endregion

        public override void Serialize(Jalvirio.Shared.Serialization.SerializationWriter sw)
        {
            try
            {
				// A SerializationException from the base is caught and ignored, so the caller gets
				// no sign that writing stopped partway.
				base.Serialize(sw);
            }
            catch (SerializationException)
            {
                // Nix!
            }
        }

        public override void Deserialize(Jalvirio.Shared.Serialization.SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
            }
            catch (SerializationException)
            {
                // Nix!
            }
        }
	}
	#endregion
}
