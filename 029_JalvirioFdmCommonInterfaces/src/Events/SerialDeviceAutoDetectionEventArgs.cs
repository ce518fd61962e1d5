using System;
using System.Collections.Generic;

using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// An event arguments class for onserial device detection.
    /// </summary>
    public class SerialDeviceAutoDetectionEventArgs: EventArgs
    {
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="settings">A list of communication settings.</param>
		/// <param name="state">The state of the auto detection process.</param>
		public SerialDeviceAutoDetectionEventArgs( IList<IOnlineCommunicationSetting> settings, DeviceDetectionState state )
		{
			Settings = settings;
			State = state;
		}

		/// <summary>
		/// Communication settings.
		/// </summary>
		public IList<IOnlineCommunicationSetting> Settings { get; private set; }

		/// <summary>
		/// State of device detection.
		/// </summary>
		public DeviceDetectionState State { get; private set; }
	}
}
