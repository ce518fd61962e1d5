/*
 * A calibration logbook entry made of one base calibration block and get-only lists of result,
 * reference, data-set, standard-addition and sample blocks.
 */
using System.Collections.Generic;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer
{
    public interface ICalibrationLogbook: ILogbook
    {
        ICalBaseBlock CalibrationBlock { get; }

        IList<ICalResultBlock> CalibrationEvents { get; }

        IList<ICalReferenceBlock> References { get; }

        IList<ICalDataSetBlock> DataSets { get; }

        IList<ICalStandardAdditionBlock> StandardAdditions { get; }

        IList<ICalSampleBlock> Samples { get; }
    }
}
