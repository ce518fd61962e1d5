/*
 * Builds the recorder "DI" command for one client, whose reply is typed as DiCmdValue. The client
 * is also added to the command's string form.
 */
using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Communication.PCW;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
   internal sealed class DiCmd : RecorderCmdBase
   {
      public DiCmd(PCWCommunicationBase communication)
         : base(communication)
      {
         // ClientId starts at None, so a command sent without setting it still gets a defined
         // numeric suffix.
         ClientId = DeviceClientIds.None;
      }

      #region Properties

      public DeviceClientIds ClientId { get; set; }

      #endregion

      #region Overrides of RecorderCmdBase

      protected override Type ResultType
      {
         get { return typeof(DiCmdValue); }
      }

      protected override String Cmd
      {
         get { return "DI" + (Int32)ClientId; }
      }

      public override String ToString()
      {
         // The {1} placeholder formats the enum by name, so the default gives "..., PCKey: None".
         return String.Format("{0}, PCKey: {1}", base.ToString(), ClientId);
      }

      #endregion
   }
}
