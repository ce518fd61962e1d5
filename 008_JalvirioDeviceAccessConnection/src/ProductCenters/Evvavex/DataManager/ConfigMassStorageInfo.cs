/*
 * Holds one mass-storage configuration entry as an Id, a damage flag and a byte list that callers
 * fill by appending, since its setter is private.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager
{
    /// <summary>
    /// Wrapper class for holding Mass Storage data
    /// </summary>
    internal class ConfigMassStorageInfo
    {
        public ConfigMassStorageInfo()
        {
            // Created up front so Stream is never null when callers start appending bytes.
            Stream = new List<byte>();
        }

        public List<Byte> Stream { get; private set; }

        public UInt32 Id { get; set; }

        public bool IsDamaged { get; set; }
    }
}
