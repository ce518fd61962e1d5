/*
 * Sends the access code text held by VCmdBase and names VCmdValue as the type its reply is turned
 * into.
 */
using System;

using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    internal sealed class VCmd : VCmdBase
	{
		#region Schnittstellenimplementierungen
		#region CmdBase
		#region Properties
		protected override Type ResultType
		{
			get
			{
				return typeof(VCmdValue);
			}
		}

        protected override String Cmd
		{
			get
            {
                // The command text is not built here; it is whatever VCmdBase.AccessCode holds.
                return VCmdBase.AccessCode;
			}
		}
		#endregion
		#endregion
		#endregion

		#region Konstruktoren
        public VCmd(PCWCommunicationBase comm)
			: base(comm)
		{
			// Nix
		}
		#endregion
	}
}
