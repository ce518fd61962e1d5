namespace Jalvirio.Fdm.Common.DeviceAccessService.Jobs
{
    /// <summary>
    /// Import data from file
    /// </summary>
    internal class ImportDataFromReadwinJob : IDeviceAccessJob
    {
        /// <summary>
        ///  Initialisiert eine neue Instanz der <see cref="ImportDataFromReadwinJob"/> Klasse.
        /// </summary>
        /// <param name="fullFileName">Full local file name</param>
        public ImportDataFromReadwinJob(string fullFileName)
        {
            FullFileName = fullFileName;
        }

        /// <summary>
        /// Gets the type of the job.
        /// </summary>
        /// <value>
        /// The type of the job.
        /// </value>
        public DeviceAccessJobType JobType
        {
            get
            {
                return DeviceAccessJobType.ImportDataFromReadwin;
            }
        }

        /// <summary>
        ///     Gets the fulll local file name.
        /// </summary>
        public string FullFileName
        {
            get;
            private set;
        }
    }
}
