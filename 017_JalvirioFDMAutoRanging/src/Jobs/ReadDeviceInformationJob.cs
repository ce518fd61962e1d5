/*
 * Carries the inputs for one device-information read. The constructor stores the communication
 * settings, the connection-hold flag and the memory source, and JobType always reports DeviceInfo.
 * Because the setters are private and only the constructor uses them, these values stay fixed for
 * the life of the job.
 */
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.DeviceAccessService.Jobs
{
  /// <summary>
  /// Helper class for <see cref="ReadDataJob"/>, used to read device information from a connected device.
  /// </summary>
  internal class ReadDeviceInformationJob : IDeviceAccessJob
  {    
    public ReadDeviceInformationJob(IOnlineCommunicationSetting settings, bool holdConnection, DeviceMemorySource memorySource)
    {
      Settings = settings;
      HoldConnection = holdConnection;

      MemorySource = memorySource;
    }

    #region IDeviceAccessJob Members


    public DeviceAccessJobType JobType
    {
       get { return DeviceAccessJobType.DeviceInfo; }
    }
    
    /// <summary>
    /// Tells the runner whether the connection stays open after this job.
    /// </summary>
    public bool HoldConnection { get; private set; }

    public IOnlineCommunicationSetting Settings { get; private set; }

    public DeviceMemorySource MemorySource { get; private set; }
  
    #endregion
  }
}
