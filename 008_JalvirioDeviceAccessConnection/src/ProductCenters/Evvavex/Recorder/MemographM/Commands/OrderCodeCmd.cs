/*
 * Describes one recorder command for reading the order code: the two overrides give
 * RecorderCmdBase a fixed command text and OrderCodeCmdValue as the result type, and the
 * constructor passes the communication object straight to that base.
 */
using System;

using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands
{
    /// <summary>
    /// Used to read the order code.
    /// </summary>
    internal sealed class OrderCodeCmd : RecorderCmdBase
    {
        #region constructors
        /// <summary>
        /// Create a new OrderCodeCmd instance
        /// </summary>
        /// <param name="communication">Communication interface</param>
        public OrderCodeCmd(PCWCommunicationBase communication)
            : base(communication)
        {
        }
        #endregion

        #region protected methods

        /// <summary>
        /// Both properties return constants, so every instance and every call yields the same type
        /// and text; the command keeps no state of its own.
        /// </summary>
        protected override System.Type ResultType
        {
            get
            {
                return typeof(OrderCodeCmdValue);
            }
        }

        protected override string Cmd
        {
            get
            {
                return "RSER_BEST;0";
            }
        }
        #endregion
    }
}
