/*
 * A recorder command with no parameters that always sends the fixed text "R1000" and expects a
 * TagCmdValue in reply. Every instance sends the same text.
 */
using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Communication.PCW;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
   internal sealed class TagCmd : RecorderCmdBase
   {
      public TagCmd(PCWCommunicationBase communication)
         : base(communication)
      {
      }

      #region Overrides of RecorderCmdBase

      protected override Type ResultType
      {
         get { return typeof(TagCmdValue); }
      }

      protected override String Cmd
      {
         get { return "R1000"; }
      }

      #endregion
   }
}
