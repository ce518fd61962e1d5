namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
    /// <summary>
    /// A read-out folder of a read-values job that still has to be imported (kept across service restarts).
    /// </summary>
    public class FdmReadOutBackup
    {
        public long Id { get; set; }

        public string Path { get; set; }

        public string FireTime { get; set; }

        public int Retry { get; set; }
    }
}
