/*
 * An analyzer calibration logbook entry made of one base block plus get-only lists of result,
 * additional-info and point blocks, so each list can hold a different number of blocks.
 */
using System.Collections.Generic;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer
{
    public interface IAnalyzerCalibrationLogbook : ILogbook
    {
        IAnalyzerCalBaseBlock BaseBlock { get; }

        IList<IAnalyzerCalResultBlock> ResultBlocks { get; }

        IList<IAnalyzerCalAdditionalInfoBlock> AdditionalBlocks { get; }

        IList<IAnalyzerCalPointBlock> PointBlocks { get; }
    }
}
