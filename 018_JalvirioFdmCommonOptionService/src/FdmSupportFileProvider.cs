/*
 * Gathers the full paths of settings, installation and log files that exist on this machine so
 * they can be offered as support files under the "Files" group. The constructor builds the list
 * once through GetFileList, so AdditionalLogFiles is a snapshot of what existed at construction
 * time. GetFileList looks in four places through one helper each: the settings folder, the folder
 * of the assembly containing this class, the temp folder, and a fixed subfolder of the temp
 * folder. Each helper adds a path only when File.Exists confirms it, so absent files are skipped
 * silently.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EH.Fdm.Common.Branding.Properties;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Logging;

namespace Jalvirio.Fdm.Common.OptionService
{
    using Resources = EH.Fdm.Common.Branding.Properties.Resources;
    /// <summary>
    /// Provider for FDM log files
    /// </summary>
    public class FilesSupportFileProvider: ISupportFileProvider
    {
        /// <summary>
        /// Initializes a new instance of <see cref="FilesSupportFileProvider"/>
        /// </summary>
        public FilesSupportFileProvider()
        {
           // Groups stays empty, and Initialize adds nothing to it, so this provider contributes
           // results only through AdditionalLogFiles.
           Groups = new List<ISupportFileGroup>();
           // Files created after this point are not picked up unless a new instance is
           // constructed.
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
            // The name is a constant, so every instance reports the same group.
            get { return "Files"; }
        }

        /// <summary>
        /// The returned order follows the call order: settings folder first, then the assembly
        /// folder, the temp folder and the temp subfolder. If none of the files exist, the list is
        /// empty rather than null.
        /// </summary>
        private IList<string> GetFileList()
        {
            List<string> fileNames = new List<string>();

            // get settings files
            AddFileFromSettingsFolder(Resources.SettingsFileName, fileNames);
            AddFileFromSettingsFolder("AutomaticJobModelSettings.xml", fileNames);
            AddFileFromSettingsFolder("CodeMeterSettings.xml", fileNames);
            AddFileFromSettingsFolder("PlantViewSettings.xml", fileNames);
            AddFileFromSettingsFolder("TaskPaneSettings.xml", fileNames);
            AddFileFromSettingsFolder("LicenseSettings.xml", fileNames);
            AddFileFromSettingsFolder("WindowsServiceLog.txt", fileNames);

            // installation logs from fdm folder
            AddFileFromFdmFolder("FDMService.InstallLog", fileNames);
            AddFileFromFdmFolder("FDMTrayIcon.InstallLog", fileNames);
            AddFileFromFdmFolder("LogFile.txt", fileNames);

            // installation logs from temp folder
            AddFileFromTempFolder("FdmCodeMeterInstall.log", fileNames);
            AddFileFromTempFolder("install-postgresql.log", fileNames);
            AddFileFromTempFolder("bitrock_installer.log", fileNames);
            AddFileFromTempFolder("PnP Driver Installer.log", fileNames);
            AddFileFromTempFolder("InstallReporting.log", fileNames);

            // installation logs from fdm temp folder
            AddFileFromFdmTempFolder("FdmSetuplog.log", fileNames);
            AddFileFromFdmTempFolder("FieldDataManagerSetupLogFile.txt", fileNames);
            AddFileFromFdmTempFolder("Debug.log", fileNames);

            return fileNames;
        }

        private void AddFileFromSettingsFolder(string fileName, List<string> fileNames)
        {
            // Settings files are resolved against the settings path resource via
            // PathUtilities.GetLoadFile rather than Path.Combine.
            string fullName = PathUtilities.GetLoadFile(Resources.SettingsPath, fileName);
            if (File.Exists(fullName))
                fileNames.Add(fullName);
        }

        private void AddFileFromFdmFolder(string fileName, List<string> fileNames)
        {
            // The base directory comes from the assembly that defines this class, whichever
            // process loaded it.
            string entryAssemblyLocation = Assembly.GetAssembly(typeof(FilesSupportFileProvider)).Location;
            // GetDirectoryName can return null, for example for a root path. The empty fallback
            // makes Path.Combine return just the file name, which File.Exists then resolves
            // against the current directory.
            string fdmInstallPath = Path.GetDirectoryName(entryAssemblyLocation) ?? String.Empty;
            string fullName = Path.Combine(fdmInstallPath, fileName);
            if (File.Exists(fullName))
                fileNames.Add(fullName);
        }

        private void AddFileFromTempFolder(string fileName, List<string> fileNames)
        {
            string fullName = Path.Combine(Path.GetTempPath(), fileName);
            if (File.Exists(fullName))
                fileNames.Add(fullName);
        }

        private void AddFileFromFdmTempFolder(string fileName, List<string> fileNames)
        {
            // Files are looked up in this fixed subfolder name under the user's temp path.
            string path = Path.Combine(Path.GetTempPath(), "FDM-0209-4925-B005-BD04CD1F2508");
            string fullName = Path.Combine(path, fileName);
            if (File.Exists(fullName))
                fileNames.Add(fullName);
        }
    }
}
