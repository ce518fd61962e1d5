namespace Jalvirio.Fdm.Common.DeviceAccessService.Jobs
{
  /// <summary>
  /// Mark interface for command like classes, which are used to start, stop jobs in the asynchronous device access service
  /// </summary>
  internal interface IDeviceAccessJob
  {    
     DeviceAccessJobType JobType { get; }
  }
}
