/*
 * Carries communication settings for a delete-data request; JobType is fixed to DeleteData, so
 * IDeviceAccessJob consumers can branch on it.
 */
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;

namespace Jalvirio.Fdm.Common.DeviceAccessService.Jobs
{
    internal class DeleteDeviceDataJob : IDeviceAccessJob
    {
        public DeleteDeviceDataJob(IOnlineCommunicationSetting settings)
        {
            Settings = settings;
        }

        public DeviceAccessJobType JobType
        {
            get
            {
                return DeviceAccessJobType.DeleteData;
            }
        }

        public IOnlineCommunicationSetting Settings
        {
            get;
            // Assigned only in the constructor; a null argument is stored as given.
            private set;
        }
    }
}
