/*
 * Sends a close request for one session to the device and reads back the reply. Execute writes
 * ASCII "CLOSE;" followed by the session number to the shared parameter in Info. It then calls the
 * base Execute, which reads the reply into ByteStream, and IsValid and IsClosed both inspect that
 * reply afterwards. A DeviceCommunicationException during the write or the read is logged and
 * rethrown wrapped in a DeviceClientException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Commands
{
    /// <summary>
    /// close session with a file,    
    /// </summary>
    internal class CloseCmd : CmdBase
    {
        public CloseCmd(int sessionId, CDICommunicationBase communication)
            : base(communication)
        {
            SessionId = sessionId;
        }

        public override bool IsValid
        {
            get
            {
                // One byte is enough because IsClosed only looks at index 0.
                return base.IsValid && ByteStream.Length >= 1;
            }
        }

        public bool IsClosed
        {
            get
            {
                // Guards IsClosed before Execute has run, or after a read that returned null, so
                // the result is false rather than a null dereference.
                if (!IsValid)
                {
                    return false;
                }

                // Any nonzero first byte counts as closed and only a zero byte counts as open; the
                // rest of the reply is ignored.
                return BitConverter.ToBoolean(ByteStream, 0);
            }
        }

        public int SessionId { get; set; }

        public override bool Execute()
        {
            try
            {
                List<byte> byteList = new List<byte>();
                byteList.AddRange(System.Text.Encoding.ASCII.GetBytes("CLOSE;"));
                // The session number is sent as decimal text, so SessionId 7 produces the message
                // "CLOSE;7".
                byteList.AddRange(System.Text.Encoding.ASCII.GetBytes(System.Convert.ToString(SessionId)));
                Communication.Write(Info, byteList.ToArray());

                return base.Execute();
            }
            catch (DeviceCommunicationException ex)
            {
                Logger.Error("CloseCmd DeviceCommunicationException. Message: " + ex);
                throw new DeviceClientException(ex);
            }
        }
    } // CloseCmd
}
