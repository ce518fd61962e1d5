using System;
using System.Collections.Generic;

using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Event arguments class for reading device measurement records.
    /// </summary>
    public class DeviceRecordInfoEventArgs: EventArgs
    {
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="deviceRecords">The measurement records in the device.</param>
		/// <param name="browseMessage">A detailed message about the records.</param>
        public DeviceRecordInfoEventArgs(IList<IMassStorageEntry> deviceRecords, string browseMessage)
		{
			DeviceRecords = deviceRecords;
			BrowseMessage = browseMessage;
		}

		/// <summary>
		/// A list of the records in the device.
		/// </summary>
		public IList<IMassStorageEntry> DeviceRecords { get; private set; }

		/// <summary>
		/// A message detailing information regarding the records.
		/// </summary>
        public string BrowseMessage { get; private set; }
    }
}
