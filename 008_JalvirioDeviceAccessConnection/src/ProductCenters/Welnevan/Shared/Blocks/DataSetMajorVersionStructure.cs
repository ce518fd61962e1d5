using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// Version information of a data set extension.
    /// </summary>
    public class DataSetMajorVersionStructure
    {
        /// <summary>
        /// The major version of the data set extension.
        /// </summary>
        public byte MajorVersion { get; set; }

        /// <summary>
        /// Size of the data set extension.
        /// </summary>
        public ushort Size { get; set; }
    }
}
