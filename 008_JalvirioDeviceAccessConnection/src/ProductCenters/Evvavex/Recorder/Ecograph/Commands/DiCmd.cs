using System;
using Jalvirio.Shared.Logging;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
	/// <summary>
	/// Defines the <see cref="DiCmd" />
	/// </summary>
	internal sealed class DiCmd : RecorderCmdBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DiCmd"/> class.
		/// </summary>
		/// <param name="communication">The communication<see cref="PCWCommunicationBase"/></param>
		public DiCmd(PCWCommunicationBase communication) : base(communication)
		{
			this.ClientId = DeviceClientIds.None;
		}
		#endregion
		#region RecorderCmdBase

		/// <summary>
		/// Gets the ResultType
		/// </summary>
		protected override Type ResultType => typeof(DiCmdValue);
		#endregion
		#region Properties

		/// <summary>
		/// Gets the Cmd
		/// </summary>
		protected override string Cmd => "DI" + (int)this.ClientId;

		/// <summary>
		/// Gets or sets the ClientId
		/// </summary>
		public DeviceClientIds ClientId { get; set; }

		public override string ToString()
		{
			return $"{base.ToString()}, PCKey: {ClientId}";
		}
		#endregion
	}
}
