/*
 * Callback for a fired trigger, passing the job settings, four nullable times and an allowExisting
 * flag.
 */
using System;
using Jalvirio.Fdm.Automatic.WindowsService.Database;

namespace Jalvirio.Fdm.Automatic.WindowsService
{
    public delegate void OnQuartzJobTriggerDelegate(FdmDbAutomaticJobBase jobSettings, Nullable<DateTime> startTime, Nullable<DateTime> fireTime, Nullable<DateTime> nextFireTime, Nullable<DateTime> previousFireTime, bool allowExisting);
}
