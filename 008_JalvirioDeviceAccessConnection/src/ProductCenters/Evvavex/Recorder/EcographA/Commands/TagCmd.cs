/*
 * Sends the fixed command text "R10000;0" as a binary command and has its reply turned into a
 * TagCmdValue.
 */
using System;

using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
	internal sealed class TagCmd : RecorderBinaryCmdBase
	{
		#region Schnittstellenimplementierungen
		#region CmdBase
		#region Properties
		protected override Type ResultType
		{
			get
			{
				return typeof(TagCmdValue);
			}
		}

		/// <summary>
		/// The text is constant; nothing in the instance changes it.
		/// </summary>
		protected override String Cmd
		{
			get
			{
				return "R10000;0";
			}
		}
		#endregion
		#endregion
		#endregion

		#region Konstruktoren
		public TagCmd(PCWCommunicationBase communication)
			: base(communication)
		{
			// Nix
		}
		#endregion
	}
}
