using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Messages;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Messages
{
	/// <summary>
	/// Compact DataManager Message used for general purpose to handle any kind of
	/// messages occurring on this device family sent as response on poll.
	/// </summary>
	public sealed class DataManagerCompactMessage : DataManagerMessageBase
	{
		/// <summary>
		/// DataManagerCompactMessage Parameterless Constructor.
		/// </summary>
		public DataManagerCompactMessage(){}
		/// <summary>
		/// DataManagerCompactMessage Clone Constructor.
		/// </summary>
		/// <param name="orig"></param>
		private DataManagerCompactMessage(DataManagerCompactMessage orig)
			:base(orig){}

		/// <summary>
		/// Clone this instance.
		/// DataManagerCompactMessage is supporting full deep cloning.
		/// </summary>
		/// <returns>Object</returns>
		public override object Clone()
		{
			return new DataManagerCompactMessage(this);
		}
		/// <summary>
		/// Serializes this instance by using the specified writer.
		/// </summary>
		/// <param name="sw">SerializationWriter</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public override void Serialize(SerializationWriter sw)
		{
			try
			{
				base.Serialize(sw);
			}
			catch (SerializationException)
			{
				//Exception handled in base class.
			}
		}
		/// <summary>
		/// Deserializes this instance by using the specified reader.
		/// </summary>
		/// <param name="sr">SerializationReader</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public override void Deserialize(SerializationReader sr)
		{
			try
			{
				base.Deserialize(sr);
			}
			catch (SerializationException)
			{
				//Exception handled in base class.
			}
		}
	}
}
