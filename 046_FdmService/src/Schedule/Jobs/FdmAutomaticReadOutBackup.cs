using System.Collections.Generic;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
    /// <summary>
    /// The read-out backup file's root: every pending read-out folder.
    /// </summary>
    public class FdmAutomaticReadOutBackup
    {
        public FdmAutomaticReadOutBackup()
        {
            Jobs = new List<FdmReadOutBackup>();
        }

        public List<FdmReadOutBackup> Jobs { get; set; }
    }
}
