using System;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
	using Jalvirio.DeviceAccess.Communication.PCW;
	using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
	using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
	using Jalvirio.DeviceAccess.Connection.Shared;
	using Jalvirio.DeviceAccess.Connection.Shared.Commands;

	/// <summary>
	/// Defines the DdCmd
	/// </summary>
	internal sealed class DdCmd : RecorderCmdBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DdCmd"/> class.
		/// </summary>
		/// <param name="communication">The communication<see cref="PCWCommunicationBase"/></param>
		public DdCmd(PCWCommunicationBase communication) : base(communication)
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
			communication.Write(Cmd);

			return null;
		}

		/// <summary>
		/// Gets the ResultType
		/// </summary>
		protected override Type ResultType => typeof(DdCmdValue);

		/// <summary>
		/// Gets the Cmd
		/// </summary>
		protected override string Cmd => "DD" + (int)this.ClientId;

		/// <summary>
		/// Gets or sets the ClientId
		/// </summary>
		public DeviceClientIds ClientId { get; set; }
		#endregion
	}
}
