using System;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
	using Jalvirio.DeviceAccess.Communication.PCW;
	using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
	using Jalvirio.DeviceAccess.Connection.Shared.Commands;

	/// <summary>
	/// Defines the DcCmd
	/// </summary>
	internal sealed class DcCmd : RecorderCmdBase
	{
		#region Fields

		/// <summary>
		/// Defines the EOT
		/// </summary>
		private const byte EOT = 0x04; // EOT 

		/// <summary>
		/// Defines the CAN
		/// </summary>
		private const byte CAN = 0x24; // CAN
		#endregion
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DcCmd"/> class.
		/// </summary>
		/// <param name="communication">The communication<see cref="PCWCommunicationBase"/></param>
		public DcCmd(PCWCommunicationBase communication) : base(communication)
		{
		}
		#endregion
		#region RecorderCmdBase

		/// <summary>
		/// The DoWork
		/// </summary>
		/// <returns>The <see cref="DeviceCmdValue"/></returns>
		protected override DeviceCmdValue DoWork()
		{
			try
			{
				communication.WriteUnpackedBytes(new byte[] { EOT, CAN }, 1);

				return new UserCmdValue(true);
			}
			catch (Exception)
			{
			}

			return new UserCmdValue(false);
		}

		/// <summary>
		/// Gets the ResultType
		/// </summary>
		protected override Type ResultType => typeof(UserCmdValue);
		#endregion
	}
}
