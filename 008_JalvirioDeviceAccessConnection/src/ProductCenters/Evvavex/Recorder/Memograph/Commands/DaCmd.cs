/*
 * Describes a recorder read-out command and its reply type, DaCmdValue. The command text is "DA"
 * followed by the number of ClientId, and the sending is left to RecorderBinaryCmdBase.
 */
using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Communication.PCW;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
   internal sealed class DaCmd : RecorderBinaryCmdBase, IReadOutCmd
   {
      public DaCmd(PCWCommunicationBase communication)
         : base(communication)
      {
      }

      #region Overrides

      protected override Type ResultType
      {
         get { return typeof(DaCmdValue); }
      }

      protected override String Cmd
      {
         // The cast writes the enum's number, not its name. A ClientId whose value is 3 yields
         // "DA3", and an unset ClientId is 0, giving "DA0".
         get { return "DA" + (Int32)ClientId; }
      }

      #endregion

      #region Properites

      public DeviceClientIds ClientId { get; set; }
      public ReadOutData Typ { get; set; }
      public UInt16 BufferSize { get; set; }

      #endregion
   }
}
