/*
 * Carries communication settings for a date-time synchronization request, with JobType fixed to
 * SynchronizeDateTime; otherwise it has the same shape as DeleteDeviceDataJob, so JobType is what
 * tells them apart.
 */
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;

namespace Jalvirio.Fdm.Common.DeviceAccessService.Jobs
{
    internal class SynchronizeDeviceDataTimeJob : IDeviceAccessJob
    {
        public SynchronizeDeviceDataTimeJob(IOnlineCommunicationSetting settings)
        {
            Settings = settings;
        }

        public DeviceAccessJobType JobType
        {
            get
            {
                return DeviceAccessJobType.SynchronizeDateTime;
            }
        }

        public IOnlineCommunicationSetting Settings
        {
            get;
            // Only the constructor assigns it, so the settings stay as passed in.
            private set;
        }
    }
}
