/*
 * Builds and sends a one-way DR command for a client ID; DoWork writes the text and does not read
 * a reply.
 */
using System;

using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
	internal sealed class DrCmd : RecorderCmdBase
	{
		#region Schnittstellenimplementierungen
		#region CmdBase
		#region Properties
		protected override Type ResultType
		{
			get
			{
				return typeof(DrCmdValue);
			}
		}

        protected override String Cmd
        {
            get
            {
                // The enum's numeric value is appended, so a ClientId whose value is 2 gives
                // "DR2".
                return "DR" + (Int32)ClientId;
            }
        }

        /// <summary>
        /// If left unset, it holds the enum's default value, which gives "DR0".
        /// </summary>
        public DeviceClientIds ClientId
        {
            get;
            set;
        }
		#endregion

		#region Methods
        protected override DeviceCmdValue DoWork()
        {
            (this.communication as PCWCommunicationBase).Write(this.Cmd);
            // No result object is built, so callers get null from this command.
            return null;
        }
		#endregion
		#endregion
		#endregion


        #region Konstruktoren
        public DrCmd(PCWCommunicationBase communication)
			: base(communication)
		{
			// Nix
		}
		#endregion
	}
}
