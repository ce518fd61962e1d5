/*
 * Adds no fields to the shared recorder message: cloning goes through the base copy constructor,
 * and Serialize and Deserialize hand the whole stream to the base.
 */
using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration
{
	public sealed class MemographM_RSG45Message : RecorderMessageBase
	{
		public MemographM_RSG45Message() : base()
		{
		}

		private MemographM_RSG45Message(MemographM_RSG45Message orig)
			: base(orig)
		{
		}

		public override object Clone()
		{
			return new MemographM_RSG45Message(this);
		}

		/// <summary>
		/// A SerializationException raised in the base is swallowed here, so a failed write ends
		/// quietly after whatever the base had already written.
		/// </summary>
		public override void Serialize( SerializationWriter sw )
        {
            try
            {
                base.Serialize( sw );
            }
            catch ( System.Runtime.Serialization.SerializationException )
            {
            }
        }

        public override void Deserialize( SerializationReader sr )
        {
            try
            {
                base.Deserialize( sr );
            }
            catch ( System.Runtime.Serialization.SerializationException )
            {
            }
        }
	}
}
