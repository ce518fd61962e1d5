using System;
using EH.Fdm.Common.Branding.Properties;
using System.IO;

namespace Jalvirio.DeviceAccess.Connection.Shared.MassStorage
{
    /// <summary>
    /// Used to specify the TEMP location on the file system for a device that works with Mass Storage communication
    /// </summary>
    public class MassStorageTempLocation
    {
        /// <summary>
        /// Returns the parent directory of all Temp-Folders created by Jalvirio.DeviceAccess.Connection.
        /// </summary>
        public static string ParentDeviceMassStoragePath
        {
            get
            {
                //directories under Program Data
                string relativeTempDataPath = EH.Fdm.Common.Branding.Properties.Resources.DbConfigPath;
                string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), relativeTempDataPath);

                if (Directory.Exists(dataFolder))
                    return Path.Combine(dataFolder, "DeviceMassStorage\\");
                else
                {
                    relativeTempDataPath = Path.Combine(relativeTempDataPath, "DeviceMassStorage\\");
                    //directories under different User types
                    if (Environment.OSVersion.Version.Major >= 6) //Windows Vista and higher
                    {
                        string rootPath = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                        if (!string.IsNullOrEmpty(rootPath))
                            return Path.Combine(Path.Combine(rootPath, Path.Combine("Users", "Public")), relativeTempDataPath);
                    }

                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), relativeTempDataPath);
                }
            }
        }
        /// <summary>
        /// Returns the name a new Temp-Folder that should be used for MassStorage Communication
        /// </summary>
        public static string DeviceMassStorageTempPath
        {
            get
            {
                return ParentDeviceMassStoragePath + Guid.NewGuid().ToString();
            }
        }
        /// <summary>
        /// Returns the transaction path, relative to a device root.
        /// An example directory name is "\Transaction\".
        /// </summary>
		public static string RelativeTransactionPath
		{
			get
			{
                return Path.DirectorySeparatorChar + "Transaction" + Path.DirectorySeparatorChar;
			}
        }
        /// <summary>
        /// Returns the new transaction path, relative to a device root.
        /// It consists of the directory separator only, e.g. "\".
        /// </summary>
        public static string RelativeTransactionPath1
        {
            get
            {
                return Path.DirectorySeparatorChar.ToString();
            }
        }
    }
}
