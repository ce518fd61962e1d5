/*
 * Groups the host names read from import files, the host names from the database and the current
 * host name. The constructor fixes all three, and it stores the lists as passed, without copying
 * them.
 */
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
    public class ReadHostNamesResult
    {
        public ReadHostNamesResult(IList<string> hostNamesFromImportFiles, IList<string> hostNamesFromDatabase, string currentHostName)
        {
            HostNamesFromImportFiles = hostNamesFromImportFiles;
            HostNamesFromDatabase = hostNamesFromDatabase;
            CurrentHostName = currentHostName;
        }

        public IList<string> HostNamesFromImportFiles { get; private set; }
        public IList<string> HostNamesFromDatabase { get; private set; }
        public string CurrentHostName { get; private set; }
    }
}
