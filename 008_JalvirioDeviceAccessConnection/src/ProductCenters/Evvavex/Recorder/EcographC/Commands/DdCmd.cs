/*
 * Command that sends the text "DD" followed by the numeric ClientId over the communication
 * channel, declaring DdCmdValue as its result type.
 */
using System;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal sealed class DdCmd : RecorderCmdBase
    {
        #region Construction
        public DdCmd(PCWCommunicationBase communication)
            : base(communication) {}
        #endregion

        #region IDM Methods
        public DeviceClientIds ClientId { get; set; }
        #endregion

        #region Overrides of RecorderCmdBase        
        protected override DeviceCmdValue DoWork()
        {
            // Writes the command text, for example "DD1" when ClientId has the value 1. It then
            // returns null without reading a reply, so this override hands back no DdCmdValue even
            // though ResultType names one.
            communication.Write(Cmd);
            return null;
        }

        protected override Type ResultType
        {
            get { return typeof(DdCmdValue); }
        }

        protected override string Cmd
        {
            get { return string.Format("DD{0}", (int)ClientId); }
        }
        #endregion
    }
}
