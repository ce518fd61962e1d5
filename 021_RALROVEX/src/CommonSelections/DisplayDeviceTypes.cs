#region Using Directives

using System;

#endregion Using Directives

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
	/// <summary>
	/// Contains all types for the combined device types.
	/// </summary>
	[Flags]
	public enum DisplayDeviceTypes
	{
		/// <summary>
		/// The AnalogChannels should be display.
		/// </summary>
		AnalogChannel = 1,

		/// <summary>
		/// The DigitalChannels should be display.
		/// </summary>
		DigitalChannel = 2,

		/// <summary>
		/// The BatchSettings should be display.
		/// </summary>
		BatchSettings = 4,

		/// <summary>
		/// The Devices should be display.
		/// </summary>
		Device = 8,

		/// <summary>
		/// The ChannelGroupNodes should be display.
		/// </summary>
		ChannelGroupNode = 16,

		/// <summary>
		/// The BatchSettingsGroupNodes should be display.
		/// </summary>
		BatchSettingsGroupNode = 32
	}
}
