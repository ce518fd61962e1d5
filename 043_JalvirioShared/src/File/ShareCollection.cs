using System;
using System.IO;
using System.Management;

namespace Jalvirio.Shared.File
{
    /// <summary>
    /// The network shares of this machine (Windows shares; a Unix machine has none that Windows reports).
    /// </summary>
    public static class ShareCollection
    {
        /// <summary>
        /// Converts a local path into the UNC path of the share of this machine that holds it
        /// (the share with the longest matching local path). A UNC path, or a path that no share
        /// holds, is returned unchanged.
        /// </summary>
        public static string PathToUnc(string path)
        {
            if (string.IsNullOrEmpty(path) || path.StartsWith(@"\\") || Environment.OSVersion.Platform == PlatformID.Unix)
            {
                return path;
            }

            string fullPath = Path.GetFullPath(path);
            string bestName = null;
            string bestPath = null;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Name, Path FROM Win32_Share"))
            {
                foreach (ManagementBaseObject share in searcher.Get())
                {
                    string sharePath = ((string)share["Path"] ?? string.Empty).TrimEnd('\\');
                    if (sharePath.Length > 0
                        && (bestPath == null || sharePath.Length > bestPath.Length)
                        && (fullPath.Equals(sharePath, StringComparison.OrdinalIgnoreCase)
                            || fullPath.StartsWith(sharePath + @"\", StringComparison.OrdinalIgnoreCase)))
                    {
                        bestName = (string)share["Name"];
                        bestPath = sharePath;
                    }
                }
            }

            return bestName == null ? path : @"\\" + Environment.MachineName + @"\" + bestName + fullPath.Substring(bestPath.Length);
        }
    }
}
