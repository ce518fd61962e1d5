/*
 * Result value tied to the DR command; it keeps the reply text through the recorder base class and
 * copies itself through a private copy constructor.
 */
#region Using Directives

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal class DrCmdValue : RecorderCmdValue
    {
        public DrCmdValue(string result)
            : base(result)
        {
            Initialize();
        }

        private DrCmdValue(DrCmdValue orig)
            : base(orig)
        {
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// Goes through the private copy constructor, so the base copy logic runs and Initialize is
        /// not called again.
        /// </summary>
        public override object Clone()
        {
            return new DrCmdValue(this);
        }
    }
}
