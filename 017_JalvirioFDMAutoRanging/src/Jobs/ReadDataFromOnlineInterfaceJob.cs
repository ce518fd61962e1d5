using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;

namespace Jalvirio.Fdm.Common.DeviceAccessService.Jobs
{
  /// <summary>
  /// Helper class for data download job, used when selecting and reading from an online interface
  /// </summary>
  internal class ReadDataFromOnlineInterfaceJob : IDeviceAccessJob
  {    
    public ReadDataFromOnlineInterfaceJob(IOnlineCommunicationSetting settings, ReadoutOptions options)
    {
      Settings = settings;
      Options = options;
    }

    #region IDeviceAccessJob Members

    public DeviceAccessJobType JobType
    {
        get { return DeviceAccessJobType.OnlineInterface; }
    }

    public IOnlineCommunicationSetting Settings { get; private set; }

    public ReadoutOptions Options { get; private set; }

    #endregion
  }
}
