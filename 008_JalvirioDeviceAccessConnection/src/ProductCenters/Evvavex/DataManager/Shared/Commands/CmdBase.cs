/*
 * Base for the session commands, which each follow a write-then-read exchange with the device over
 * one shared parameter. The constructor fixes that parameter in Info. A subclass's Execute writes
 * its request through Communication and then calls this Execute, which reads the reply into
 * ByteStream. IsValid and the subclass accessors are only meaningful after that read.
 */
using System;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.Shared.Logging;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Commands
{
    /// <summary>
    /// Wraps the boilerplate code for executing commands.
    /// </summary>
    internal abstract class CmdBase
    {
        /// <summary>
        /// Every instance takes the same EventLogger singleton and exposes it to subclasses through
        /// Logger.
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance;

        protected CmdBase(CDICommunicationBase communication)
        {
            // The command cannot work without a channel, so a null one is rejected at
            // construction.
            if (communication == null)
            {
                throw new System.ArgumentException("CmdBase Invalid Argument");
            }

            Communication = communication;
            Logger = logger;

            //Manipulate default parameters for read/write commands to DataManager  
            Info = new CDIParameterInfo()
                {
                    ParamId = 1,
                    BlockId = 100,
                    ArrayId = 0,
                    Instance = 0
                };
        }

        /// <summary>
        /// Holds the raw reply from the most recent Execute. A subclass may also assign it
        /// directly, as ReadCmd does when the device reports an empty read.
        /// </summary>
        protected byte[] ByteStream { get; set; }

        protected CDIParameterInfo Info { get; private set; }

        protected CDICommunicationBase Communication { get; private set; }

        protected EventLogger Logger { get; private set; }

        public virtual bool Execute()
        {
            // Clearing the field first means that if Read throws, IsValid reports false instead of
            // the previous reply still showing as valid.
            ByteStream = null;
            ByteStream = Communication.Read(Info);

            return IsValid;
        }

        public virtual bool IsValid
        {
            get
            {
                return ByteStream != null;
            }
        }
    } // CmdBase
}
