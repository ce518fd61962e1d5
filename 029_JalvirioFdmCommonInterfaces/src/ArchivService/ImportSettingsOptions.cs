/*
 * Options for importing settings from a list of files, with an optional fallback host name.
 */
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
    public class ImportSettingsOptions
    {
        public ImportSettingsOptions(IList<string> fileNames)
        {
            FileNames = fileNames;
        }

        public IList<string> FileNames { get; private set; }

        public string FallbackHost { get; set; }
    }
}
