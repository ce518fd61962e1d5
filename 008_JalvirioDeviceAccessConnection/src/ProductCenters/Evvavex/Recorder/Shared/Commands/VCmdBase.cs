/*
 * Abstract base for recorder commands that send the fixed AccessCode string as their command text
 * and name VCmdBase as their result type; the constructor just hands the communication object to
 * the base.
 */
using System;

using Jalvirio.DeviceAccess.Communication.PCW;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    internal abstract class VCmdBase : RecorderCmdBase
	{
		#region Konstanten
		internal const String AccessCode = "V7049";
		#endregion

		#region Schnittstellenimplementierungen
		#region CmdBase
		#region Properties
		protected override Type ResultType
		{
			get
			{
				return typeof(VCmdBase);
			}
		}

        protected override String Cmd
		{
			get
            {
                return VCmdBase.AccessCode;
			}
		}
		#endregion
		#endregion
		#endregion

		#region Konstruktoren
        protected VCmdBase(PCWCommunicationBase communication)
			: base(communication)
		{
			// Nix
		}
		#endregion
	}
}
