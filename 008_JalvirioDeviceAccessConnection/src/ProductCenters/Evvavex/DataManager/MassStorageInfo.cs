using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager
{
    /// <summary>
    /// Wrapper class for holding Mass Storage data
    /// </summary>
    internal class MassStorageInfo : ICloneable
    {
        public MassStorageInfo()
        {
        }

        public MassStorageInfo(MassStorageInfo orig)
        {
            PreFileName = orig.PreFileName;
            Directory = orig.Directory;
            File = orig.File;
            Extension = orig.Extension;
            ConfigId = orig.ConfigId;
            IsDamaged = orig.IsDamaged;
        }

        /// <summary>
        /// The filename without extension.
        /// </summary>
        public string PreFileName { get; set; }

        /// <summary>
        /// Directory Name on the DataManager file system
        /// </summary>
        public string Directory { get; set; }

        /// <summary>
        /// File name on the DataManager file system
        /// </summary>
        public string File { get; set; }

        /// <summary>
        /// The extension of the file on the DataManager file system
        /// </summary>
        public string Extension { get; set; }

        public UInt32 ConfigId { get; set; }

        /// <summary>
        /// true if something unknown happen to this file or false if not
        /// </summary>
        public bool IsDamaged { get; set; }

        public object Clone()
        {
            MassStorageInfo cloned = new MassStorageInfo(this);

            return cloned;
        }
    }
}
