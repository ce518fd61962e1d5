using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Configuration
{
	/// <version>2.1.2</version>
	/// <since>2.1.2</since>
	public sealed class EcographMessage : RecorderMessageBase
	{
		#region Constructor

		/// <summary>Initializes a new instance of the <see cref="EcographMessage"/> class.</summary>
		public EcographMessage()  {
		}
		#endregion

		#region ICloneable
		///<summary>
		/// Clones this EcographMessage instance.
		///</summary>
		///<returns>
		/// A clone of this Instance.
		/// </returns>
		public override object Clone() {
			return new EcographMessage(this);
		}
		#endregion

		#region private Members

		/// <summary>Initializes a new instance of the <see cref="EcographMessage"/> class.</summary>
		/// <param name="orig">The original.</param>
		private EcographMessage(EcographMessage orig) : base(orig) {
		}
		#endregion private Members

		#region Serializable

		public override void Serialize(SerializationWriter sw)
		{
			try
			{
				base.Serialize(sw);
			}
			catch (SerializationException)
			{
				// ignored because earlier format did not contain the expected data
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
				// ignored because earlier format did not contain the expected data
			}
		}
		#endregion Serializable
	}
}
