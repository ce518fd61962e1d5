namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
    using System;
    using System.IO;

    /// <summary>
    /// Locates the settings files of the FDM programs (a folder below the common application data folder).
    /// </summary>
    public static class PathUtilities
    {
        /// <summary>
        /// Gets the folder where settings below the given relative path are saved.
        /// </summary>
        /// <param name="settingsPath">The folder name, relative to the common application data folder.</param>
        public static string GetSavePath(this string settingsPath)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), settingsPath);
        }

        /// <summary>
        /// Gets the file to load: the saved one, else the one shipped beside the program, else the path a save would use.
        /// </summary>
        /// <param name="settingsPath">The folder name, relative to the common application data folder.</param>
        /// <param name="fileName">The file name.</param>
        public static string GetLoadFile(this string settingsPath, string fileName)
        {
            string savedFile = Path.Combine(GetSavePath(settingsPath), fileName);
            if (File.Exists(savedFile))
            {
                return savedFile;
            }

            string shippedFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            return File.Exists(shippedFile) ? shippedFile : savedFile;
        }
    }
}
