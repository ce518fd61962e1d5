/*
 * A logbook entry exposing a single read-only diagnostics block.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer
{
    public interface IDiagnosticsLogbook : ILogbook
    {
        IDiagBlock DiagnosticsBlock { get; }
    }
}
