/*
 * Command whose text is "DI" followed by the numeric ClientId, with results typed as DiCmdValue.
 * Execution comes from RecorderCmdBase, and ToString adds the client for logging.
 */
using System;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal sealed class DiCmd : RecorderCmdBase
    {
        #region Construction
        public DiCmd(PCWCommunicationBase communication)
            : base(communication) 
        {
            // Starting at DeviceClientIds.None means Cmd already yields text before a caller sets
            // a client. That text uses None's numeric value.
            ClientId = DeviceClientIds.None;
        }
        #endregion

        #region IDM Methods
        public DeviceClientIds ClientId { get;  set; }
        #endregion

        #region Overrides of RecorderCmdBase
        protected override Type ResultType
        {
            get { return typeof (DiCmdValue); }
        }

        protected override string Cmd
        {
            get { return string.Format("DI{0}", (int)ClientId); }
        }
        #endregion

        #region Overrides of RecorderCmdBase
        #region IObject Methods
        public override string ToString()
        {
            // In this text the ClientId value is labelled "PCKey".
            return string.Format("{0}, PCKey: {1}", base.ToString(), ClientId);
        }
        #endregion
        #endregion
    }
}
