using System;

using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared
{
	/// <summary>
    /// Stellt die grundlegenden Geräteinformationen bereit.
	/// </summary>
    public interface IDeviceInfo : ICloneable, IFastSerializer
	{
        /// <summary>
        /// Gerätename.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gerätekennung.
        /// </summary>
        string Tag { get; set; }

        /// <summary>
        /// Geräteversion.
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Gerätseriennummer.
        /// </summary>
        string Serial { get; }

        /// <summary>
        /// Geräteoptionen.
        /// </summary>
        string Options { get; }

        /// <summary>
        /// Configuration client type of this device info.
        /// </summary>
        Type DeviceClient { get; }

        /// <summary>
        /// Hersteller Id
        /// </summary>
        int ManufacturerId { get; }

        /// <summary>
        /// Gerätefamilie
        /// </summary>
        DeviceClientBase.DeviceFamilyKeys DeviceFamily { get; }

        /// <summary>
        /// Gerätetyp
        /// </summary>
        DeviceClientBase.DeviceTypeKeys DeviceType { get; set; }

        /// <summary>
        /// Gerät-Subtyp
        /// </summary>
        DeviceClientBase.DeviceSubTypeKeys DeviceSubType { get; set; }
	}
}
