/*
 * Binary read-out command whose text is "DA" followed by the numeric ClientId, with its result
 * typed as DaCmdValue. Sending and decoding are left to RecorderBinaryCmdBase.
 */
using System;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal sealed class DaCmd : RecorderBinaryCmdBase, IReadOutCmd
    {
        #region Construction
        public DaCmd(PCWCommunicationBase communication)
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
            get { return typeof(DaCmdValue); }
        }

        protected override string Cmd
        {
            // If ClientId has the numeric value 2, the command text is "DA2". Typ and BufferSize
            // are not part of the text.
            get { return string.Format("DA{0}", (int)ClientId); }        
        }
        #endregion
    }
}
