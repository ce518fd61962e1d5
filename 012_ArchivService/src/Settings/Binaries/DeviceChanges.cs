/*
 * Combinable bit flags marking device changes; None (zero) means nothing changed.
 */
using System;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Binaries {
	[Flags]
	public enum DeviceChanges {
		None = 0,
		SerialNumberChanged = 1,
		CommunicationSettingsChanged = 2,
		NameChanged = 4
	}
}
