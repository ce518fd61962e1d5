using System;
using System.Collections.Generic;

using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Configuration
{
    /// <summary>
    /// Harware and program configuration type.
    /// </summary>
	public interface IDeviceConfiguration: ICloneable, IFastSerializer, IComparable<IDeviceConfiguration>
    {
        /// <summary>
        /// Unique Id.
        /// </summary>
        uint Id { get; }

        /// <summary>
        /// Tag.
        /// </summary>
        string Tag { get; }

        /// <summary>
        /// Device name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Order Code
        /// </summary>
        string OrderCode { get; }

        /// <summary>
        /// Order Ident
        /// </summary>
        string OrderIdent { get; }

        /// <summary>
        /// Hardware version
        /// </summary>
        string ENPVersion { get; }

        /// <summary>
        /// Manufacturer ID.
        /// </summary>
        int ManufacturerId { get; }
        
        /// <summary>
        /// Serialnumber.
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Program version.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Program info.
        /// </summary>
        string ProgramInfo { get; }

		/// <summary>
        /// Device type.
		/// </summary>
        DeviceClientBase.DeviceSubTypeKeys SubType { get; }

        /// <summary>
        /// Configuration channels.
        /// </summary>
        List<IDeviceChannel> Channels { get; }
	}
}
