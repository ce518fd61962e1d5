/*
 * Recorder command built on VCmdBase whose request text is the AccessCode held by that base class;
 * replies are mapped to VCmdValue.
 */
#region Using Directives

using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using System;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal sealed class VCmd : VCmdBase
    {
        #region Instance Constructor/s

        public VCmd(PCWCommunicationBase comm)
            : base(comm)
        {
        }

        #endregion Instance Constructor/s

        #region Implementation of VCmdBase

        protected override string Cmd
        {
            // Whatever AccessCode holds when Cmd is read is sent as it is, so the request only
            // changes through that value.
            get { return AccessCode; }
        }

        protected override Type ResultType
        {
            get { return typeof(VCmdValue); }
        }

        #endregion Implementation of VCmdBase
    }
}
