using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// This class is used for the EventHandler of the PrintService.
    /// </summary>
    public class PrintServiceEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintServiceEventArgs" /> class.
        /// </summary>
        public PrintServiceEventArgs()
            : this(string.Empty, PrintServiceStatus.None)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintServiceEventArgs" /> class
        /// with the specified message and status.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="status">The status.</param>
        public PrintServiceEventArgs(string message, PrintServiceStatus status)
        {
            Message = message;
            Status = status;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the status of the PrintService.
        /// </summary>
        /// <value>The status.</value>
        public PrintServiceStatus Status { get; private set; }
    }
}
