/*
 * Callback signature that reports a change to automatic jobs as three lists: deleted, added and
 * updated jobs.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Automatic.WindowsService.Database;

namespace Jalvirio.Fdm.Automatic.WindowsService
{
    public delegate void OnAutomaticJobChangedDelegate(List<FdmDbAutomaticJobBase> deletedJobs, List<FdmDbAutomaticJobBase> addedJobs, List<FdmDbAutomaticJobBase> updatedJobs);
}
