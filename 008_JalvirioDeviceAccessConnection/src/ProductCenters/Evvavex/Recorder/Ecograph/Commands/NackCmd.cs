/*
 * Sends a single NACK byte to the recorder and wraps the reply in NackCmdValue. It keeps whether
 * the running read-out is a DA or a DK read, so the reply gets parsed with the matching layout.
 */
using System;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
	/// <summary>
	/// No Acknowlegde Command
	/// </summary>
	/// <version>2.1.2</version>
	/// <since>2.1.2</since>
	internal sealed class NackCmd : RecorderCmdBase
	{
		private const byte NACK = 0x15;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="communication">Communication</param>
		public NackCmd(PCWCommunicationBase communication,Type cmdType) : base(communication) {
			// Only DaCmd selects DA, and any other type, null included, selects DK.
			ReadOutKey = cmdType == typeof (DaCmd) ? ReadOutCmdKeys.DA : ReadOutCmdKeys.DK;
		}

		/// <summary>
		/// Does the Work.
		/// </summary>
		/// <returns>Rsponse of Serial.</returns>
		protected override DeviceCmdValue DoWork() {
			// The NACK byte is written unpacked, and the reply is read back through the protocol
			// layer.
			byte[] data = communication.WriteUnpackedBytesReadProtocol(new byte[] { NACK }, 1);
			return new NackCmdValue(data,ReadOutKey);
		}

		/// <summary>Command result type.</summary>
		protected override Type ResultType {
			get { return typeof(NackCmdValue); }
		}

		public ReadOutCmdKeys ReadOutKey {
			get;
			private set;
		}
	}
}
