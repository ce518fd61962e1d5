/*
 * Base for commands that read one parameter over a CDI connection: subclasses name the parameter
 * through Info, Execute reads it into ByteStream, and IsValid reports whether bytes came back. The
 * communication object is fixed at construction and may not be null, and the logger is the shared
 * EventLogger instance.
 */
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.Shared.Logging;

using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Basiscommand
    /// </summary>
    internal abstract class CmdBase
    {
        #region protected methods

        protected abstract CDIParameterInfo Info { get; }

        protected abstract Type ResultType { get; }
        #endregion

        #region local fields
        readonly EventLogger logger = EventLogger.Instance;
        #endregion


        #region constructors

        /// <summary>
        /// Create a new CmdBase instance
        /// </summary>
        /// <param name="communication">Communication interface</param>
        protected CmdBase(CDICommunicationBase communication)
        {
            // A null communication is rejected with an ArgumentException, so Execute can use
            // Communication without checking it.
            if (communication == null)
            {
                throw new ArgumentException("CmdBase Invalid Argument");
            }
            Communication = communication;
            this.Logger = logger;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the bytestream property.
        /// </summary>
        protected byte[] ByteStream { get; set; }

        /// <summary>
        /// Gets the communication interface.
        /// </summary>
        protected CDICommunicationBase Communication { get; private set; }

        protected EventLogger Logger { get; private set; }
        #endregion

        #region public methods
        /// <summary>
        /// Execute command.
        /// </summary>
        /// <returns>Returns true if executed.</returns>
        public virtual bool Execute()
        {
            // Clearing first means that if Read throws, ByteStream is null and IsValid is false,
            // instead of still holding the previous reply.
            this.ByteStream = null;
            this.ByteStream = Communication.Read(this.Info);
            return this.IsValid;
        }

        public virtual bool IsValid
        {
            get
            {
                // Only presence is checked, so an empty array counts as valid.
                return this.ByteStream != null;
            }
        }
        #endregion

    }
}
