/*
 * Enumerates the kinds of device access job, such as the DeviceInfo kind that
 * ReadDeviceInformationJob reports.
 */
namespace Jalvirio.Fdm.Common.DeviceAccessService.Jobs
{
  internal enum DeviceAccessJobType
  {
    MassStorage,
    OnlineInterface,
    DeviceInfo,
    DeleteData,
    SynchronizeDateTime,
    ReadDateTime,
    ImportDataFromReadwin,
    SdCardImport,
  }
}
