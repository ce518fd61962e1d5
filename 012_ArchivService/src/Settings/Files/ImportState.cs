/*
 * Holds the state of one import run: a fallback host name, the host names read from the database,
 * and a list that gathers newly imported device settings.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.ArchivService.Settings.Binaries;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Files
{
    public class ImportState
    {
        private readonly List<DeviceSetting> _newlyImportedDevices = new List<DeviceSetting>();

        public ImportState(string fallbackHostName, IList<string> hostNamesFromDatabase)
        {
            FallbackHostName = fallbackHostName;
            HostNamesFromDatabase = hostNamesFromDatabase;
        }

        /// <summary>
        /// Returns the live backing list, which starts empty and cannot be replaced, so callers add
        /// devices to it directly.
        /// </summary>
        public IList<DeviceSetting> NewlyImportedDevices
        {
            get { return _newlyImportedDevices; }
        }

        public IList<string> HostNamesFromDatabase { get; private set; }

        public string FallbackHostName { get; private set; }
    }
}
