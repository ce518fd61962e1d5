/*
 * Plain holder for two 16-bit identifiers and a 64-bit start and stop value. Nothing checks how
 * the values relate.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Shared
{
    public class MassStorageConfigurationInfo
    {
        public UInt16 Id { get; set; }
        public UInt16 Id2 { get; set; }
        public Int64 Start { get; set; }
        public Int64 Stop { get; set; }
    } // MassStorageConfigurationInfo
}
