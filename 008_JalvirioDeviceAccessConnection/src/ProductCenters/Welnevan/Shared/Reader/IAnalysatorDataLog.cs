/*
 * Internal analyzer data log: one channel configuration block plus measurement blocks, which are
 * the same block type IDataLog uses.
 */
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader {
  internal interface IAnalysatorDataLog : ILogFile {
    IAnalysatorDataChannelConfigurationBlock        ChannelConfiguration  { get; }
    IList<IDataMeasurementBlock>                    MeasurementBlocks     { get; }
  }
}
