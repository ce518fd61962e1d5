/*
 * Binary read-out command whose text is "DK" followed by the numeric ClientId, with its result
 * typed as DkCmdValue. Sending and decoding are left to RecorderBinaryCmdBase.
 */
using System;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal sealed class DkCmd : RecorderBinaryCmdBase, IReadOutCmd
    {
        #region Construction
        public DkCmd(PCWCommunicationBase communication)
            : base(communication) { }
        #endregion

        #region IDM Methods
        public DeviceClientIds ClientId { get; set; }
        public ReadOutData Typ { get; set; }
        public ushort BufferSize { get; set; }
        #endregion

        #region Overrides of RecorderCmdBase
        protected override Type ResultType
        {
            get { return typeof(DkCmdValue); }
        }

        protected override string Cmd
        {
            // String concatenation of the int gives the same text as a format string. A ClientId
            // value of 3 yields "DK3".
            get { return "DK" + (int)ClientId; }
        }
        #endregion
    }
}
