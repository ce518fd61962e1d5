/*
 * Result object for commands that only write, carrying a fixed description and a validity flag set
 * from the write outcome.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal class UserCmdValue : RecorderCmdValue
    {
        #region Construction
        public UserCmdValue(bool succeeded)
            : base("Write command with no result.")
        {
            IsValid = succeeded;
        }

        private UserCmdValue(UserCmdValue orig)
            : base(orig) {}
        #endregion

        #region ICloneable Methods
        public override object Clone()
        {
            // The private copy constructor adds no state, so RecorderCmdValue's copy constructor
            // decides what the clone keeps.
            return new UserCmdValue(this);
        }
        #endregion
    }
}
