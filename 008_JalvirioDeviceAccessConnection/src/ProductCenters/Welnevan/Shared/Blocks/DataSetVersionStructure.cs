using System;
using System.Collections.Generic;
using System.Globalization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    class DataSetVersionStructure
    {
        /// <summary>
        /// Data set type identifier
        /// </summary>
        public byte DataSetType { get; set; }

        /// <summary>
        /// The data set version. This version information only changes if the structure of the data set itself changes
        /// </summary>
        public byte MainVersion { get; set; }

        /// <summary>
        /// Static size of this data set in a logbook. The client is able to skip this data set, if the value is unequal to 0
        /// </summary>
        public ushort Size { get; set; }       

        /// <summary>
        /// The number of sub-structures of the <see cref="DataSetMajorVersionStructure"/> type available
        /// </summary>
        public byte DmvsInformationCount
        {
            get { return (byte)_dmvsInformation.Count; }
        }

        /// <summary>
        /// Extension data set version information
        /// </summary>
        public IList<DataSetMajorVersionStructure> DmvsInformation
        {
            get { return _dmvsInformation; }
        }

        public void AddRange(IEnumerable<DataSetMajorVersionStructure> dmvsInformation)
        {
            _dmvsInformation.AddRange(dmvsInformation);
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture,
                "DataSetType: {0};  MainVersion: {1};  Size: {2};  DmvsInformationCount: {3}",
                DataSetType, MainVersion, Size, DmvsInformationCount);
        }

        private readonly List<DataSetMajorVersionStructure> _dmvsInformation = new List<DataSetMajorVersionStructure>();

    }
}
