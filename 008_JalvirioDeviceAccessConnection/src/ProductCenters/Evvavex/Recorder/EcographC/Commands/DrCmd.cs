/*
 * Builds the recorder command text "DR" followed by the numeric value of a client id and sends it
 * over the PCW communication without waiting for a reply. The base class runs the command through
 * DoWork and uses ResultType to know which value type belongs to it.
 */
#region Using Directives

using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using System;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal sealed class DrCmd : RecorderCmdBase
    {
        #region Instance Constructor/s

        public DrCmd(PCWCommunicationBase communication)
            : base(communication)
        {
        }

        #endregion Instance Constructor/s

        #region Properties

        protected override Type ResultType
        {
            get { return typeof(DrCmdValue); }
        }

        public DeviceClientIds ClientId { get; set; }

        #endregion Properties

        #region Instance Methods

        /// <summary>
        /// Writes the command text and returns null at once, so no reply is read here and no result
        /// value is built.
        /// </summary>
        protected override DeviceCmdValue DoWork()
        {
            communication.Write(Cmd);
            return null;
        }

        #endregion Instance Methods

        #region Implementation of CmdBase

        protected override string Cmd
        {
            // The enum is cast to int, so a member whose value is 2 gives "DR2"; if ClientId is
            // never set it keeps its default 0 and the text is "DR0".
            get { return string.Concat("DR", (int)ClientId); }
        }

        #endregion Implementation of CmdBase
    }
}
