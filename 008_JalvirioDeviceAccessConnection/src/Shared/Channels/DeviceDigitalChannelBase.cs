/*
 * Provides the shared base for device digital channels. It adds no fields and only forwards
 * copying and block serialization to DeviceChannelBase, catching and ignoring any
 * SerializationException that escapes.
 */
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
	public abstract class DeviceDigitalChannelBase : DeviceChannelBase, IDeviceDigitalChannel
	{
		protected DeviceDigitalChannelBase() { }

		protected DeviceDigitalChannelBase(DeviceDigitalChannelBase orig) : base(orig)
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
