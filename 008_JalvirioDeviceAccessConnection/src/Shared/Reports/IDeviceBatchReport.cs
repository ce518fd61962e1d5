/*
 * Describes cloneable batch information: a description, a name and a number held as text, plus a
 * 16-bit id.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.Shared.Reports
{
    /// <summary>
    /// Chargeninformation.
    /// </summary>
    public interface IDeviceBatchReport  : ICloneable
    {
        string Description { get; }
        string Name { get; }
        string Number { get; }
        UInt16 Id { get; }
    }
}
