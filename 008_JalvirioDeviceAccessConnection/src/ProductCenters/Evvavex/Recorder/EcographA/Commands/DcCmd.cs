namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    using System;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared.Commands;
    using Jalvirio.DeviceAccess.Communication.PCW;

    /// <summary>
    /// Deallocates memory allocated for transmission of RAM-blocks.
    /// </summary>
    internal sealed class DcCmd : RecorderCmdBase
    {
        /// <summary>
        /// End of Transmission.
        /// </summary>
        private const Byte EOT = 4;

        /// <summary>
        /// Cancel
        /// </summary>
        private const Byte CAN = 36;

        public DcCmd(PCWCommunicationBase communication)
            : base(communication)
        {
        }

        /// <summary>
        /// Executes the command. The command is send and the entities which
        /// are send back as answer are returned along with the id of the command.
        /// </summary>
        /// <returns>Which entities are send back and the Id of the command.</returns>
        protected override DeviceCmdValue DoWork()
        {
            try
            {
                var t = new[] { EOT, CAN };
                ((PCWCommunicationBase)communication).WriteUnpackedBytes(t, 1);

                return new UserCmdValue(true);
            }
            catch (Exception)
            {
            }

            return new UserCmdValue(false);
        }

        /// <summary>
        /// Gets the ResultType.
        /// </summary>
        protected override Type ResultType
        {
            get { return typeof(UserCmdValue); }
        }
    }
}
