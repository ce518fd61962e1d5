/*
 * Math channel base that implements IDeviceMathChannel over DeviceChannelBase but adds no fields.
 * Its copy constructor and both serialization methods only forward to DeviceChannelBase, with any
 * SerializationException caught and dropped.
 */
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
	public abstract class DeviceMathChannelBase : DeviceChannelBase, IDeviceMathChannel
	{
		protected DeviceMathChannelBase() { }

		protected DeviceMathChannelBase(DeviceMathChannelBase orig) : base(orig)
		{
		}

		#region Block Serialization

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
