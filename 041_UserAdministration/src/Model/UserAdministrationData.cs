/*
 * Defines a combinable bit-flag set recording how a user entry was edited, and a plain two-value
 * topology-access change marker.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;

namespace Jalvirio.Fdm.Plugin.UserAdministration.Model
{
    [Flags]
    public enum UserChanges
    {
        None = 0x00,
        New = 0x01,
        Changed = 0x02,
        PasswordChanged = 0x04 
    }

    public enum PlantViewAccessChanges
    {
      None = 0,
      TopologyAccessChanged = 1
    }
}
