/*
 * Binary recorder command that sends one fixed request string and maps the reply to TagCmdValue;
 * sending and reading are left to RecorderBinaryCmdBase, which reads Cmd and ResultType.
 */
#region Using Directives

using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using System;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal sealed class TagCmd : RecorderBinaryCmdBase
    {
        #region Instance Constructor/s

        public TagCmd(PCWCommunicationBase communication)
            : base(communication)
        {
        }

        #endregion Instance Constructor/s

        #region Properties

        protected override Type ResultType
        {
            get { return typeof(TagCmdValue); }
        }

        #endregion Properties

        #region Implementation of CmdBase

        protected override string Cmd
        {
            // The text is a constant, so every instance sends the same request whatever its state.
            get { return "R10000;0"; }
        }

        #endregion Implementation of CmdBase
    }
}
