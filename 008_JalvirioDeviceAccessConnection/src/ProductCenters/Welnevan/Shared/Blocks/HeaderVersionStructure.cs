/*
 * Holds a header's main version byte and a growable list of major version bytes, with their count
 * exposed as a byte.
 */
using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    class HeaderVersionStructure
    {
        public byte MainVersion { get; set; }

        public byte TotalCountMajorVersions
        {
            // The byte cast keeps only the low eight bits of the count, so 256 entries would
            // report 0.
            get { return (byte)_majorVersions.Count; }
        }

        public void AddRangeMajorVersions(IEnumerable<byte> majorVersions)
        {
            _majorVersions.AddRange(majorVersions);
        }

        public IList<byte> MajorVersions { get { return _majorVersions; } }

        private readonly List<byte> _majorVersions = new List<byte>(); 
    }
}
