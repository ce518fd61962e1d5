/*
 * Writes a fixed two-byte sequence to the recorder and uses a UserCmdValue to report whether the
 * write finished without throwing.
 */
using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
   internal sealed class DcCmd : RecorderCmdBase
   {
      private const Byte EOT = 4;
      private const Byte CAN = 36;

      #region Constructors

      public DcCmd(PCWCommunicationBase communication) : base(communication)
      {
      }

      #endregion

      /// <summary>
      /// DoWork is overridden here, so no Cmd text is built and the bytes EOT and CAN are written
      /// raw in that order. Any exception is caught and becomes an invalid UserCmdValue instead of
      /// reaching the caller.
      /// </summary>
      protected override DeviceCmdValue DoWork()
      {
         try
         {
            byte[] writeValues = new byte[] { EOT, CAN } ;
            communication.WriteUnpackedBytes(writeValues, 1);

            return new UserCmdValue(true);
         }
         catch (Exception)
         {
         }

         return new UserCmdValue(false);
      }

      protected override Type ResultType
      {
         get { return typeof(UserCmdValue); }
      }
   }
}
