/*
 * Asks the device to open a new session and reads back its number. Execute writes ASCII "OPEN" to
 * the shared parameter, and the base Execute reads the reply into ByteStream. SessionId then
 * parses that reply. A DeviceCommunicationException is logged and rethrown wrapped in a
 * DeviceClientException.
 */
using System;
using System.Text;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Commands
{
    /// <summary>
    /// open new session to open files
    /// </summary>
    internal class OpenCmd : CmdBase
    {
        public OpenCmd(CDICommunicationBase communication)
            : base(communication)
        {            
        }

        public override bool IsValid
        {
            get
            {
                // An empty reply is rejected here because it could not be parsed as a number.
                return base.IsValid && ByteStream.Length > 0;
            }
        }

        public int SessionId
        {
            get
            {
                if (!IsValid)
                {
                    // -1 is returned when there is no usable reply, and ReadCmd's constructor
                    // refuses that value.
                    return -1;
                }

                // The reply is read as ASCII decimal text, so the bytes of "42" give session 42.
                // Text that is not a number makes Convert.ToInt32 throw FormatException rather
                // than return -1.
                return System.Convert.ToInt32(System.Text.Encoding.ASCII.GetString(ByteStream));
            }
        }

        public override bool Execute()
        {
            try
            {
                Communication.Write(Info, System.Text.Encoding.ASCII.GetBytes("OPEN"));

                return base.Execute();
            }
            catch (DeviceCommunicationException ex)
            {
                Logger.Error("OpenCmd DeviceCommunicationException. Message: " + ex);
                throw new DeviceClientException(ex);
            }
        }
    } // OpenCmd
}
