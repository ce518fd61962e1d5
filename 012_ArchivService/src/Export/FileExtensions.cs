namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    using System.IO;

    /// <summary>
    /// Rename a file while keeping the directory it is in.
    /// </summary>
    public static class FileExtensions
    {
        /// <summary>
        /// Renames a file (and crucially not the path).
        /// </summary>
        /// <param name="pathToOldFile">
        /// The path to old file.
        /// </param>
        /// <param name="nameOfNewFile">
        /// The name of new file.
        /// </param>
        public static void Rename(string pathToOldFile, string nameOfNewFile)
        {
            var path = Path.GetDirectoryName(pathToOldFile);
            var fileName = Path.GetFileName(nameOfNewFile);

            if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(fileName))
            {
                var newFileSpec = Path.Combine(path, fileName);
                File.Move(pathToOldFile, newFileSpec);
            }
        }
    }
}
