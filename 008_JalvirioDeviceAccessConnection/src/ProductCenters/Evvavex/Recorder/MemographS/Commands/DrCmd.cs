/*
 * Sends a recorder the text "DR" followed by the numeric client id over the PCW communication
 * channel and reads no reply, so running the command yields no value. DrCmdValue is declared as
 * its result type; it passes the result string to the base class and is copied through a private
 * copy constructor.
 */
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands
{
    internal sealed class DrCmd : RecorderCmdBase
    {
        public DrCmd(PCWCommunicationBase communication)
            : base(communication)
        {
        }

        protected override DeviceCmdValue DoWork()
        {
            // The write is the whole exchange, because the device sends no answer to read.
            communication.Write(Cmd);
            return null; //No response
        }

        protected override System.Type ResultType
        {
            get { return typeof(DrCmdValue); }
        }

        protected override string Cmd
        {
            // The enum is cast to int, so an id whose numeric value is 3 gives "DR3".
            get { return ("DR" + (int)ClientId); }
        }

        /// <summary>
        /// If this is never set, it keeps the enum default of 0 and the command text is "DR0".
        /// </summary>
        public DeviceClientIds ClientId { get; set; }
    }

    internal class DrCmdValue : RecorderCmdValue
    {
        public DrCmdValue(string result)
            : base(result)
        {
            Initialize();
        }

        /// <summary>
        /// Only Clone calls this copy constructor.
        /// </summary>
        private DrCmdValue(DrCmdValue orig)
            : base(orig)
        {
        }

        #region private methods

        private void Initialize()
        {
        }

        #endregion

        #region override methods

        public override object Clone()
        {
            return new DrCmdValue(this);
        }

        #endregion
    }
}
