/*
 * Sends a single NAK byte and wraps the reply it reads in a NackCmdValue. The reply is parsed with
 * the DA or DK entry layout, picked from the command type given to the constructor.
 */
using System;

using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    internal sealed class NackCmd : RecorderCmdBase
    {
        #region Konstanten
        /// <summary>
        /// 0x15 is the ASCII NAK control character.
        /// </summary>
        const Byte NACK = 0x15;
        #endregion

		#region Schnittstellenimplementierungen
		#region CmdBase
		#region Methods
        protected override DeviceCmdValue DoWork()
        {
            // Wir beend'en hier die Kommunikation, verwenden die nicht dreable Methode,
            // geben somit auch kein TimeOut Vektoren rein
            Byte[] bytes = ((PCWCommunicationBase)this.communication).WriteUnpackedBytesReadProtocol(new Byte[] { NackCmd.NACK }, 1);
            // The read-out key decides which entry layout NackCmdValue uses to split the reply.
            return new NackCmdValue(bytes, this.ReadOutKey);
        }
		#endregion
		#region Properties
        protected override Type ResultType
        {
            get
            {
                return typeof(NackCmdValue);
            }
        }

        public ReadOutCmdKeys ReadOutKey
        {
            get;
            private set;
        }
		#endregion
		#endregion
		#endregion

		#region Konstruktoren
        public NackCmd(PCWCommunicationBase communication, Type cmdType)
            : base(communication)
		{
            // Only DaCmd maps to DA; every other type, including null, maps to DK.
            this.ReadOutKey = cmdType == typeof(DaCmd) ? ReadOutCmdKeys.DA : ReadOutCmdKeys.DK;
		}
		#endregion
	}
}
