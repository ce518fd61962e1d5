/*
 * Options for a settings export: a required file name, an overwrite flag and optional per-device
 * settings.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
    public class ExportSettingsOptions
    {
        public ExportSettingsOptions(string fileName)
        {
            // Empty is rejected as well as null, and both are reported as ArgumentNullException.
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");

            FileName = fileName;
        }

        public string FileName { get; private set; }

        public bool Overwrite { get; set; }

        public CustomDeviceExportSettings DeviceSettings { get; set; }
    }
}
