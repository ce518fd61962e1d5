/*
 * Describes a ReadDateTime job for the device access service, holding only the online settings
 * given to its constructor, which cannot be replaced afterwards.
 */
namespace Jalvirio.Fdm.Common.DeviceAccessService.Jobs
{
    using Interfaces.DeviceAccessService;

    internal class ReadDeviceDataTimeJob : IDeviceAccessJob
    {
        public ReadDeviceDataTimeJob(IOnlineCommunicationSetting settings)
        {
            Settings = settings;
        }

        public DeviceAccessJobType JobType
        {
            get { return DeviceAccessJobType.ReadDateTime; }
        }

        public IOnlineCommunicationSetting Settings
        {
            get;
            private set;
        }
    }
}
