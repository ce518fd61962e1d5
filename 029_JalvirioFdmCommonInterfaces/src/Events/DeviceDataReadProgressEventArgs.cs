using System;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Contains the progress data of ReadData task
    /// </summary>
    public class DeviceDataReadProgressEventArgs : EventArgs
    {
        private double _progress;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDataReadProgressEventArgs"/> class.
        /// </summary>
        /// <param name="userIdentifier">The user identifier (Guid).</param>
        /// <param name="progress">The progress.</param>
        public DeviceDataReadProgressEventArgs(Guid userIdentifier, double progress)
        {
            UserIdentifier = userIdentifier;
            Progress = progress;
            TotalAmount = -1;
        }

        /// <summary>
        /// Gets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                if (_progress > 100)
                {
                    _progress = 100;
                }
            }
        }

        /// <summary>
        /// Gets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public Guid UserIdentifier { get; private set; }

        public bool IsPercentValue { get; set; }

        public int AmountReceived { get; set; }

        public long TotalAmount { get; set; }

        public string FileName { get; set; }

        public bool ReceivingDataFromDevice { get; set; }

        public ReadProgressErrorStatus ErrorStatus { get; set; }
    }
}
