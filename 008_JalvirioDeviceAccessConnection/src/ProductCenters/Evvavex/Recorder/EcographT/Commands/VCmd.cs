/*
 * V command for this recorder, taking all sending and parsing behaviour from VCmdBase. It only
 * supplies the communication object and names VCmdValue as the result type.
 */
using System;

using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;

using Jalvirio.DeviceAccess.Connection.Shared.Messages;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Commands
{
    /// <summary>
    /// Executes a the V command in a <see cref="EcographTDevice"/>
    /// </summary>
    internal sealed class VCmd : VCmdBase
    {
        public VCmd(PCWCommunicationBase comm)
            : base(comm)
        { }

        /// <summary>
        /// The base class reads this type; returning VCmdValue selects the recorder-specific
        /// options parsing.
        /// </summary>
        protected override Type ResultType
        {
            get
            {
                return typeof(VCmdValue);
            }
        }
    }
}
