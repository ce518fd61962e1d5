/*
 * Export target options. The constructor decides once whether the given path names a file or a
 * directory.
 */
using System;
using System.IO;

namespace Jalvirio.Fdm.Common.Interfaces.PrintService
{
    public class SelfCalibrationExportOptions
    {
        public bool IsFileName { get; private set; }
        public string DirectoryOrFileName { get; private set; }
        public bool AppendTimestamp { get; set; }
        public bool CreateDeviceDirectories { get; set; }

        /// <summary>
        /// IsFileName is true only for a .pdf extension in any letter case. "out.PDF" gives true,
        /// while "reports", "out.txt" or null give false.
        /// </summary>
        public SelfCalibrationExportOptions(string directoryOrFileName)
        {
            DirectoryOrFileName = directoryOrFileName;
            var extension = Path.GetExtension(directoryOrFileName);
            IsFileName = !String.IsNullOrEmpty(extension) && extension.Equals(".pdf", StringComparison.OrdinalIgnoreCase);
        }
    }
}
