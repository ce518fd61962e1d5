using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
	/// <summary>
	/// Request R-Cmd "V", ASCII data.
	/// </summary>
	/// <version>2.1.2</version>
	/// <since>2.1.2</since>
	internal sealed class VCmd : VCmdBase
	{
		#region Constructor
		/// <param name="comm">Communication</param>
		public VCmd(PCWCommunicationBase comm)
			: base(comm)
		{
		}
		#endregion

		#region Properties
		/// <summary>Command result type.</summary>
		protected override Type ResultType
		{
			get { return typeof(VCmdValue); }
		}

		/// <summary>The accesscode.</summary>
		protected override string Cmd
		{
			get { return AccessCode; }
		}
		#endregion Properties
	}
}
