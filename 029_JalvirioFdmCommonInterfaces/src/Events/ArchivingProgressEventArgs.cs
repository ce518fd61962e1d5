using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Contains the progress data of Archiving task
    /// </summary>
    public class ArchivingProgressEventArgs: EventArgs
    {
        private readonly int m_progress;

        public ArchivingProgressEventArgs(int progress)
        {
            m_progress = progress;
        }

        /// <summary>
        /// Gets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public int Progress
        {
            get { return m_progress; }
        }
    }
}
