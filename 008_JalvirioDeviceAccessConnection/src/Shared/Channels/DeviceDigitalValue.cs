/*
 * Adds a bool Value to the device value base. The copy constructor copies it after the base
 * fields, and serialization writes it after the base fields and reads it back in the same
 * position.
 */
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
	public abstract class DeviceDigitalValue : DeviceValue, IDeviceDigitalValue
	{
		protected DeviceDigitalValue() { }

		protected DeviceDigitalValue(DeviceDigitalValue orig) : base(orig)
		{
			Value = orig.Value;
		 }

		#region Properties

		public bool Value { get; internal set; }

	
		#endregion

		#region Block Serialization

		public override void Serialize(SerializationWriter sw)
		{
			try
			{
				base.Serialize(sw);
				// Written right after the base fields, so derived classes' fields follow it in the
				// block.
				sw.Write(Value);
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
				Value = sr.ReadBoolean();
			}
			catch (SerializationException)
			{
			}
		}

		#endregion

		#region Operations

		/// <summary>
		/// Returns only the value, such as "Value: True"; the base text is not included.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Value: {0}", Value);
		}

		#endregion
	}
}
