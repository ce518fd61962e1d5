/*
 * Describes one fixed recorder request: it supplies the request text and names TagCmdValue as the
 * result type, leaving the exchange itself to RecorderBinaryCmdBase.
 */
using System;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
	/// <summary> TagCmd
	///		REQ: (2)R 1 0 0 0 0 ; 0 (3)
	///		RES: (2) Tagname (10 chars) (3)
	/// </summary>
	/// <version>2.1.2</version>
	/// <since>2.1.2</since>
	internal sealed class TagCmd : RecorderBinaryCmdBase
	{
		public TagCmd(PCWCommunicationBase communication)
			: base(communication)
		{
		}

		/// <summary>Command result type.</summary>
		protected override Type ResultType
		{
			get { return typeof(TagCmdValue); }
		}

		protected override string Cmd
		{
			// The request body is constant, so every instance sends the same text and the command
			// takes no parameters.
			get { return "R10000;0"; }
		}
	}
}
