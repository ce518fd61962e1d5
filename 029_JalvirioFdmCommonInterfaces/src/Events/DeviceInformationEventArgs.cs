using System;

using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Event arguments clas for device connect and read device information.
    /// </summary>
    public class DeviceInformationEventArgs : EventArgs
    {
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="userIdentifier">A unique identifier for the user.</param>
		/// <param name="status">The status of the device connection.</param>
		/// <param name="tag">The device tag.</param>
		/// <param name="serialNumber">The device serial number.</param>
		/// <param name="deviceType">The device type.</param>
		/// <param name="deviceSubType">The device sub type.</param>
		/// <param name="manufacturerId">The manufacturer id.</param>
		public DeviceInformationEventArgs(Guid userIdentifier, ReadDeviceInfoStatus status, String tag, String serialNumber,
                                          DeviceType deviceType, Int16 deviceSubType,  Int32 manufacturerId)
		{
			UserIdentifier = userIdentifier;
			Status = status;
			Tag = tag;
			SerialNumber = serialNumber;
            DeviceType = deviceType;
			DeviceSubType = deviceSubType;
			ManufacturerId = manufacturerId;
			ErrorMessage = String.Empty;
		}

		/// <summary>
		/// A unqiue identifier for a connected user.
		/// </summary>
		public Guid UserIdentifier { get; private set; }

		/// <summary>
		/// A Status code that relates to the device connection.
		/// </summary>
		public ReadDeviceInfoStatus Status { get; private set; }

		/// <summary>
		/// The device tag.
		/// </summary>
		public String Tag { get; private set; }

		/// <summary>
		/// The device serial number
		/// </summary>
		public String SerialNumber { get; private set; }

		/// <summary>
		/// The type of the device.
		/// </summary>
		public DeviceType DeviceType { get; private set; }

		/// <summary>
		/// The subtype of the device.
		/// </summary>
		public Int16 DeviceSubType { get; private set; }

		/// <summary>
		/// An error message.
		/// </summary>
		public String ErrorMessage { get; set; }

		/// <summary>
		/// The manufacturer id of the device.
		/// </summary>
		public Int32 ManufacturerId { get; set; }

		/// <summary>
		/// The version of the device.
		/// </summary>
		public Version Version { get; set; }

		public String ProgramName { get; set; }

    }
}
