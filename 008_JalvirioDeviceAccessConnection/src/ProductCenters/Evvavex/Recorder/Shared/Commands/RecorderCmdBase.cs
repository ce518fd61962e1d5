namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    using Jalvirio.DeviceAccess.Connection.Shared.Commands;
    using Jalvirio.DeviceAccess.Communication.PCW;

    /// <summary>
    /// Base class for all recorder product center device commands.
    /// </summary>
    internal abstract class RecorderCmdBase : DeviceCmdBase
    {
        protected RecorderCmdBase(PCWCommunicationBase communication)
            : base(communication)
        {
        }
    }
}
