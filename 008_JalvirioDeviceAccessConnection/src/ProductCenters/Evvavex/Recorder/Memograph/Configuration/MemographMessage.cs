using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration
{
	/// <summary>
	/// Memograph message.
	/// </summary>
	public sealed class MemographMessage : RecorderMessageBase
	{
		#region Construction / Destruction
		/// <summary>Initializes a new instance of the <see cref="MemographMessage"/> class.</summary>
		public MemographMessage()
		{
		}

		/// <summary>Initializes a new instance of the <see cref="MemographMessage"/> class.</summary>	
		/// <param name="orig">The orig.</param>
	    private MemographMessage(MemographMessage orig) : base(orig)
		{
		}

		#endregion Construction / Destruction
		#region Interface member functions

		/// <summary>Clones this instance.</summary>
		public override object Clone()
		{
			return new MemographMessage(this);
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

	} // of class MemographMessage

} // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration
