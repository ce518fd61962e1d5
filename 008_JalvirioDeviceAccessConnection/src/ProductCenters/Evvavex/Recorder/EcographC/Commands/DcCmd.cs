/*
 * Command that writes a two-byte sequence through the communication layer and reports only whether
 * that write completed, as a UserCmdValue.
 */
using System;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal sealed class DcCmd : RecorderCmdBase
    {
        #region Construction
        public DcCmd(PCWCommunicationBase communication)
            : base(communication)
        {
        }    
        #endregion

        #region Overrides of RecorderCmdBase
        protected override DeviceCmdValue DoWork()
        {
            const byte EOT = 0x04;
            const byte CAN = 0x24;
            try
            {
                // Sends the two bytes with no command text and reads no reply. Any exception from
                // the write becomes a UserCmdValue with IsValid false instead of propagating.
                communication.WriteUnpackedBytes(new[] { EOT, CAN }, 1);
                return new UserCmdValue(true);
            }
            catch (Exception ex)
            {
            }
            return new UserCmdValue(false);
        }

        protected override Type ResultType
        {
            get { return typeof(UserCmdValue); }
        }
        #endregion
    }
}
