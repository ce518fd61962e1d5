/*
 * A logbook entry exposing a single read-only hardware block.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer
{
    public interface IHardwareLogbook : ILogbook
    {
        IHwBlock HardwareBlock { get; }
    }
}
