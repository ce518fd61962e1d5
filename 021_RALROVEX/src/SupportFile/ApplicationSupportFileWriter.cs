/*
 * Packs diagnostic information into a zip archive on the desktop. Provider types are found by
 * reflection across the loaded assemblies, created, and initialized with the database service.
 * Their groups are merged, sorted by priority and written as an INI-style text entry. Each
 * provider's additional files are then copied into a folder named by its zip group. Callers take
 * the path from CreateFileName and pass it to CreateSupportFile, which logs failures while writing
 * the archive and returns false.
 */
using System.Globalization;
using System.IO;
using System.Text;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Logging;
using Jalvirio.Shared.Logging;
using System;
using System.Collections.Generic;
using System.Reflection;
using ComponentAce.Compression.Archiver;
using ComponentAce.Compression.ZipForge;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.SupportFile
{
    using EH.Fdm.Common.Branding.Properties;

    public class ApplicationSupportFileWriter
    {
        /// <summary>
        /// Orders groups by ascending Priority. List.Sort is not stable, so groups with equal
        /// priority can come out in any order.
        /// </summary>
        private class SupportFileGroupComparer : IComparer<ISupportFileGroup>
        {
            public int Compare(ISupportFileGroup x, ISupportFileGroup y)
            {
                return x.Priority.CompareTo(y.Priority);
            }
        }

        private readonly EventLogger _logger = EventLogger.Instance;

        private readonly IDatabaseService _databaseService;

        public ApplicationSupportFileWriter(IDatabaseService databaseService)
        {
            _databaseService = databaseService;
        }

        /// <summary>
        /// Spaces in the application name become underscores, and the local time is formatted with
        /// the invariant culture. For example, "My App" gives "My_App_Service_yyyyMMdd_HHmmss.zip"
        /// with the digits filled in. Time resolves only to the second, so two calls within one
        /// second yield the same path.
        /// </summary>
        public string CreateFileName()
        {
            string applicationName = Resources.AboutApplicationName.Replace(' ', '_');
            string time = DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);

            string supportFileName = string.Format(CultureInfo.InvariantCulture, "{0}_Service_{1}.zip", applicationName, time);

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), supportFileName);
        }

        public bool CreateSupportFile(string fileName)
        {
            IList<ISupportFileProvider> providers = GetAllProviders();
            ZipForge archiver = new ZipForge();
            archiver.Options.CreateDirs = false;
            archiver.CompressionLevel = CompressionLevel.Max;

            try
            {
                archiver.FileName = fileName;
                // FileMode.Create replaces any existing file at this path.
                archiver.OpenArchive(FileMode.Create);

                // The info entry reuses the archive's base name with a TXT extension at the
                // archive root: "X_Service_T.zip" gives "X_Service_T.TXT".
                string infoFileName = Path.GetFileName(Path.ChangeExtension(fileName, "TXT"));
                StringBuilder infoText = CreateInfoFileText(providers);
                // The entry is skipped only when no provider has any group; a group with no
                // entries still writes its header, so the text is non-empty.
                if (infoText.Length > 0)
                {
                    archiver.AddFromString(infoFileName, infoText.ToString());
                }

                // AddFiles catches errors per file, so one unreadable log does not abort the
                // archive.
                AddFiles(archiver, providers);

                archiver.CloseArchive();

                return true;
            }
            catch (Exception ex)
            {
                // Any failure while opening, filling or closing the archive is logged and reported
                // to the caller as false instead of being thrown.
                _logger.Error(ex);
                return false;
            }
        }

        private void AddFiles(ZipForge archiver, IEnumerable<ISupportFileProvider> providers)
        {
            foreach (ISupportFileProvider provider in providers)
            {
                foreach (string file in provider.AdditionalLogFiles)
                {
                    if (!string.IsNullOrEmpty(file))
                    {
                        try
                        {
                            string zipItemPath = Path.Combine(provider.LogFileZipGroup, Path.GetFileName(file));

                            using (FileStream stream = File.OpenRead(file))
                            {
                                archiver.AddFromStream(zipItemPath, stream);
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Groups from all providers are pooled before sorting, so priority orders them across
        /// providers. Each group becomes a "[Name]" line, then one "Key=Value" line per entry, then
        /// a blank line.
        /// </summary>
        private StringBuilder CreateInfoFileText(IList<ISupportFileProvider> providers)
        {
            List<ISupportFileGroup> allGroups = new List<ISupportFileGroup>();
            foreach (ISupportFileProvider provider in providers)
            {
                allGroups.AddRange(provider.Groups);
            }

            allGroups.Sort(new SupportFileGroupComparer());

            StringBuilder sb = new StringBuilder();
            foreach (ISupportFileGroup group in allGroups)
            {
                sb.AppendFormat("[{0}]", group.GroupName);
                sb.AppendLine();
                foreach (var entry in group.Entries)
                {
                    sb.AppendFormat("{0}={1}", entry.Key, entry.Value);
                    sb.AppendLine();
                }
                sb.AppendLine();
            }

            return sb;
        }

        private IList<ISupportFileProvider> GetAllProviders()
        {
            List<ISupportFileProvider> result = new List<ISupportFileProvider>();
            // Only assemblies already loaded into the current AppDomain are scanned.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    _logger.Error(ex);
                    // ex.Types holds null for every type that failed to load; the null check below
                    // filters those out.
                    types = ex.Types;
                }

                foreach (Type type in types)
                {
                    if (type != null
                        && typeof(ISupportFileProvider).IsAssignableFrom(type)
                        && !type.IsInterface
                        && !type.IsAbstract)
                    {
                        try
                        {
                            // Requires a parameterless constructor, and a fresh instance is made
                            // on every call. A type whose constructor or Initialize throws is
                            // logged and left out of the result.
                            var provider = (ISupportFileProvider)Activator.CreateInstance(type);
                            provider.Initialize(_databaseService);
                            result.Add(provider);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex);
                        }
                    }
                }
            }

            return result;
        }
    }
}
