using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Messages
{
	/// <summary>
	/// Message Base class used by all DataManager messages in the system.
	/// </summary>
	public abstract class DataManagerMessageBase : DeviceMessageBase
	{
		/// <summary>
		/// DataManagerMessageBase Parameterless constructor.
		/// </summary>
		protected DataManagerMessageBase(){}
		/// <summary>
		/// DataManagerMessageBase Clone constructor.
		/// </summary>
		/// <param name="orig">base message class to clone</param>
		protected DataManagerMessageBase(DataManagerMessageBase orig)
		{
			OrderNumber = orig.OrderNumber;
			MessageLength = orig.MessageLength;
			IsHour25 = orig.IsHour25;
		}
		/// <summary>
		/// DataManager Message Order Number.
		/// </summary>
		public byte OrderNumber { get; internal set; }
		/// <summary>
		/// DataManager 25th Hour Flag.
		/// </summary>
		public bool IsHour25 { get; internal set; }
		/// <summary>
		/// DataManager Message Length on device.
		/// </summary>
		internal int MessageLength { get; set; }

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

				// Serialize
				sw.Write(OrderNumber);
				sw.Write(MessageLength);
				sw.Write(IsHour25);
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

				OrderNumber = sr.ReadByte();
				MessageLength = sr.ReadInt32();
				IsHour25 = sr.ReadBoolean();
			}
			catch (SerializationException)
			{
				//Exception handled in base class.
			}
		}
		/// <summary>
		/// string representation of this instance.
		/// </summary>
		/// <returns>string</returns>
		public override string ToString()
		{
			return string.Format("{0}, OrderNumber: {1}, IsHour25: {2}, MessageLength: {3}", 
				base.ToString(), OrderNumber, IsHour25, MessageLength);
		}
	}
}
