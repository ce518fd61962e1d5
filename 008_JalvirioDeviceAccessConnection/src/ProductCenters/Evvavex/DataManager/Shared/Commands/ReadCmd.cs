/*
 * Reads one chunk of a buffer within an open session. The caller sets BufferKey and calls Execute.
 * Execute writes "READ;session;key" and the base Execute reads the chunk into ByteStream. Value,
 * Amount and HasMore then describe that chunk, so a caller can repeat Execute while HasMore is
 * true. Device error 516 is treated as a successful empty read. Any other communication failure is
 * logged and rethrown wrapped in a DeviceClientException.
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
    /// The message is used to read content into the selected buffer.Buffers with locking information,
    /// will not be overwritten by the read command until they are unlocked.
    /// </summary>
    internal class ReadCmd : CmdBase
    {
        public ReadCmd(int sessionId, CDICommunicationBase communication)
            : base(communication)
        {
            // This rejects the -1 that OpenCmd.SessionId returns when it has no valid reply.
            if (sessionId < 0)
            {
                throw new ArgumentException("ReadCmd Invalid Argument");
            }

            SessionId = sessionId;
        }

        private int SessionId { get; set; }

        public bool HasMore
        {
            get
            {
                // HasMore is false both for an empty chunk (Amount 0) and for no reply at all
                // (Amount -1).
                return Amount > 0;
            }
        }

        public byte[] Value
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }

                // The stored array itself is returned, so a later Execute replaces what this
                // property gives.
                return ByteStream;
            }
        }

        public int Amount
        {
            get
            {
                if (!IsValid)
                {
                    return -1;
                }

                return ByteStream.Length;
            }
        }

        public DataManagerBufferKeys BufferKey { get; set; }

        public override bool Execute()
        {
            // None is not accepted as a target, so BufferKey must be set before every first call.
            if (BufferKey == DataManagerBufferKeys.None)
            {
                throw new ArgumentException("Set BufferKey First");
            }

            try
            {
                List<byte> byteList = new List<byte>();
                byteList.AddRange(Encoding.ASCII.GetBytes("READ;"));
                byteList.AddRange(Encoding.ASCII.GetBytes(Convert.ToString(SessionId)));
                byteList.AddRange(Encoding.ASCII.GetBytes(";"));
                // The key is cast to a byte and written as decimal text. For example, session 3
                // and a key whose value is 2 produce "READ;3;2".
                byteList.AddRange(Encoding.ASCII.GetBytes(Convert.ToString(((byte)BufferKey))));
                Communication.Write(Info, byteList.ToArray());

                return base.Execute();
            }
            catch (DeviceCommunicationException ex)
            {
                // This code is turned into an empty but valid reply: IsValid becomes true, Amount
                // 0, HasMore false and Value an empty array, and no exception reaches the caller.
                if (ex.DeviceError == 516)
                {
                    ByteStream = new byte[0];

                    return true;
                }

                Logger.Error("ReadCmd DeviceCommunicationException. Message: " + ex);
                throw new DeviceClientException(ex);
            }
        }
    } // ReadCmd
}
