using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
    /// <summary>
    /// A device of a job with the data histories read at the job's last run and the current ones.
    /// </summary>
    public class FdmAutomaticDeviceHistoryData
    {
        public Device Device { get; set; }

        public string DeviceName { get; set; }

        public List<IAutomaticDeviceDataHistory> LastDeviceData { get; set; }

        public List<IAutomaticDeviceDataHistory> NextDeviceData { get; set; }
    }
}
