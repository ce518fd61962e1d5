using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;

namespace Jalvirio.Fdm.Common.DeviceAccessService.Jobs
{
  /// <summary>
  /// Helper class for DataDownload Job
  /// used when selecting and reading from mass storage
  /// </summary>
  internal class ReadDataFromMassStorageJob : IDeviceAccessJob
  {
    public ReadDataFromMassStorageJob(IMassStorageEntry entry, IPeriod period)
    {
       MassStorageEntry = entry;
       Period = period;
    }

    #region IDeviceAccessJob Members

    public DeviceAccessJobType JobType
    {
      get { return DeviceAccessJobType.MassStorage; }
    }

    public IMassStorageEntry MassStorageEntry { get; private set; }

    public IPeriod Period { get; private set; }

    #endregion
  }
}
