/*
 * Recorder command that sends whatever the AccessCode inherited from VCmdBase holds when it runs.
 * The reply is typed as VCmdValue.
 */
using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Communication.PCW;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
   internal sealed class VCmd : VCmdBase
   {
      public VCmd(PCWCommunicationBase comm) : base(comm)
      {
      }

      protected override Type ResultType
      {
         get { return typeof(VCmdValue); }
      }

      protected override String Cmd
      {
         get { return AccessCode; }
      }
   }
}
