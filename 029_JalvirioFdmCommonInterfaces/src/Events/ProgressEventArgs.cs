using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Contains data from progress with reference to the progress id
    /// </summary>
    public class ProgressEventArgs: EventArgs
    {
        private readonly int _progress;
        private readonly Guid _progressGuid;

        public ProgressEventArgs(int progress, Guid sender)
        {
            _progress = progress;
            _progressGuid = sender;
        }

        /// <summary>
        /// Gets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public int Progress
        {
            get { return _progress; }
        }

        /// <summary>
        /// Gets the sender.
        /// </summary>
        /// <value>The sender.</value>
        public Guid Sender
        {
            get { return _progressGuid; }
        }

        public string InformationText { get; set; }

        public bool EnableMarqueMode { get; set; }

    }
}
