using System;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Reports
{
	/// <summary>
	/// Common base class of all device report implementations which are containing information about 1 channel.
	/// </summary>
	public abstract class DeviceChannelReportBase : DeviceReportBase
	{
		/// <summary>
		/// DeviceChannelReportBase default Constructor.
		/// </summary>
		protected DeviceChannelReportBase() { }
		/// <summary>
		/// DeviceChannelReportBase Clone Constructor.
		/// </summary>
		/// <param name="orig">DeviceChannelReportBase</param>
		protected DeviceChannelReportBase(DeviceChannelReportBase orig)
			: base(orig)
		{
			ChannelNumber = orig.ChannelNumber;
		}

		/// <summary>
		/// Gets the device assigned channel number.
		/// </summary>
		/// <value>
		///   <c>ushort</c> containing the channel number.
		/// </value>
		public ushort ChannelNumber { get; internal set; }
		/// <summary>
		/// stringify this instance.
		/// </summary>
		/// <returns>string</returns>
		public override string ToString()
		{
			return string.Format("{0}, ChannelNumber: {1}", base.ToString(), ChannelNumber);
		}
		/// <summary>
		/// Serializes the report by using the specified writer.
		/// </summary>
		/// <param name="sw">SerializationWriter</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public override void Serialize(SerializationWriter sw)
		{
			base.Serialize(sw);
			try
			{
				sw.Write(ChannelNumber);
			}
			catch (SerializationException)
			{
				//Exception handled in base class.
			}
		}
		/// <summary>
		/// Deserializes the report by using the specified reader.
		/// </summary>
		/// <param name="sr">SerializeationReader</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public override void Deserialize(SerializationReader sr)
		{
			base.Deserialize(sr);
			try
			{
				ChannelNumber = sr.ReadUInt16();
			}
			catch (SerializationException)
			{
				//Exception handled in base class.
			}
		}
	}
}
