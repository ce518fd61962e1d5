using System;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// A device whose channel values are read live.
	/// </summary>
	public interface ILiveDevice : ILiveSerializer, ICloneable
	{
		/// <summary>
		/// Gets the database id of the device.
		/// </summary>
		long DatabaseId { get; }

		/// <summary>
		/// Gets the unique id of the device.
		/// </summary>
		string Uuid { get; }

		/// <summary>
		/// Gets or sets the name of the device.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Gets the serial number of the device.
		/// </summary>
		string SerialNumber { get; }

		/// <summary>
		/// Gets the type of the device.
		/// </summary>
		DeviceTypes Type { get; }

		/// <summary>
		/// Gets or sets the communication settings of the device.
		/// </summary>
		ILiveComSettings Communication { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the device texts are UTF-8 encoded.
		/// </summary>
		bool IsUTF8Supported { get; set; }

		/// <summary>
		/// Gets or sets the update rate in milliseconds.
		/// </summary>
		int UpdateRate { get; set; }
	}
}
