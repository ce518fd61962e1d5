/*
 * Result for commands that write without returning data. Only IsValid carries meaning, set from
 * the success flag, and Clone copies through the private constructor, which hands the original to
 * the base.
 */
using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
   internal class UserCmdValue : RecorderCmdValue
   {
      public UserCmdValue(Boolean succeeded) : base("Write command with no result.")
      {
         IsValid = succeeded;
      }

      private UserCmdValue(UserCmdValue orig) : base(orig)
      {
      }

      public override Object Clone()
      {
         return new UserCmdValue(this);
      }
   }
}
