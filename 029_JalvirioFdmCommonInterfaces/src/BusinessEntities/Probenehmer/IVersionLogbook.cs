/*
 * A logbook entry exposing a single read-only version block.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer
{
    public interface IVersionLogbook:ILogbook
    {
        IVerBlock VersionBlock { get; }
    }
}
