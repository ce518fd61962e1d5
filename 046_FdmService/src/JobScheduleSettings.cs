/*
 * A property bag for one scheduled job: its trigger settings, its group and job names, a numeric
 * id, a job type key, a device template name and an active flag. It has no behaviour of its own.
 */
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Automatic.WindowsService.Schedule;

namespace Jalvirio.Fdm.Automatic.WindowsService
{
    public class JobScheduleSettings
    {
        #region Properties

        public JobTriggerSettings Trigger { get; set; }

        public string JobGroupName { get; set; }

        public string JobName { get; set; }

        public long JobId { get; set; }

        public JobTypeKeys JobType { get; set; }

        public string DeviceTemplateName { get; set; }

        public bool IsJobActiv { get; set; }

        #endregion Properties
    }
}
