using System;
using Jalvirio.Shared.Logging;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
	/// <summary>
	/// Defines the DkCmd
	/// </summary>
	internal sealed class DkCmd : RecorderBinaryCmdBase, IReadOutCmd
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DkCmd"/> class.
		/// </summary>
		/// <param name="communication">The communication<see cref="PCWCommunicationBase"/></param>
		public DkCmd(PCWCommunicationBase communication) : base(communication)
		{
		}
		#endregion
		#region Properties

		/// <summary>
		/// Gets the ResultType
		/// </summary>
		protected override Type ResultType => typeof(DkCmdValue);

		/// <summary>
		/// Gets the Cmd
		/// </summary>
		protected override string Cmd => "DK" + (int)this.ClientId;

		/// <summary>
		/// Gets or sets the ClientId
		/// </summary>
		public DeviceClientIds ClientId { get; set; }

		/// <summary>
		/// Gets or sets the Typ
		/// </summary>
		public ReadOutData Typ { get; set; }

		/// <summary>
		/// Gets or sets the BufferSize
		/// </summary>
		public UInt16 BufferSize { get; set; }
		#endregion
	}
}
