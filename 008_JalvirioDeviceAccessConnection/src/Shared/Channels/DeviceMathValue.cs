/*
 * Adds a float Value to the device value base. It is copied after the base fields, written as a
 * single float right after them, and read back from the same position.
 */
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
	public abstract class DeviceMathValue : DeviceValue
	{
		protected DeviceMathValue() { }

		protected DeviceMathValue(DeviceMathValue orig) : base(orig)
		{
			Value = orig.Value;
		 }

		#region Properties

		public float Value { get; internal set; }

		#endregion

		#region Block Serialization

		public override void Serialize(SerializationWriter sw)
		{
			try
			{
				base.Serialize(sw);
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
				// A SerializationException from this read is caught below and leaves Value
				// unchanged.
				Value = sr.ReadSingle();
			}
			catch (SerializationException)
			{
			}
		}

		#endregion

		#region Operations

		public override string ToString()
		{
			// Returns only the value, such as "Value: 2.5", without the base text.
			return string.Format("Value: {0}", Value);
		}

		#endregion

	}
}
