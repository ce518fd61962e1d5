using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Logging;

namespace Jalvirio.Fdm.Common.OptionService
{
    /// <summary>
    /// Provider for FDM archived log files
    /// </summary>
    public class LogArchiveSupportFileProvider: ISupportFileProvider
    {
        /// <summary>
        /// Initializes a new instance of <see cref="LogArchiveSupportFileProvider"/>
        /// </summary>
        public LogArchiveSupportFileProvider()
        {
           Groups = new List<ISupportFileGroup>();
           AdditionalLogFiles = GetFileList();
        }

        /// <summary>
        /// Initializes the provider
        /// </summary>
        /// <param name="databaseService">Instance of <see cref="IDatabaseService"/></param>
        public void Initialize(IDatabaseService databaseService)
        {
        }

        /// <summary>
        /// List of <see cref="ISupportFileGroup"/>
        /// </summary>
        public IList<ISupportFileGroup> Groups { get; private set; }

        /// <summary>
        /// Additional log files provided by the provider as file name
        /// </summary>
        public IList<string> AdditionalLogFiles { get; private set; }

        /// <summary>
        /// Zip Group for which to display results from this provider
        /// </summary>
        public string LogFileZipGroup
        {
            get { return "LogArchive"; }
        }

        private IList<string> GetFileList()
        {
            List<string> fileNames = new List<string>();

            try
            {
                // get log archive files
                string entryAssemblyLocation = Assembly.GetAssembly(typeof(FilesSupportFileProvider)).Location;
                string fdmInstallPath = Path.GetDirectoryName(entryAssemblyLocation) ?? String.Empty;
                string logArchivePath = Path.Combine(fdmInstallPath, "LogArchive");
                if (Directory.Exists(logArchivePath))
                {
                    string[] archiveFiles = Directory.GetFiles(logArchivePath, "*.txt");
                    fileNames.AddRange(archiveFiles);
                }
            }
            catch (Exception)
            {
                // ignore any error
            }

            return fileNames;
        }
    }
}
