/*
 * Holds the text result of the DR command; Initialize parses nothing, so the value only carries
 * what the base class keeps from the string.
 */
using System;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    internal class DrCmdValue : RecorderCmdValue
    {
        #region Konstruktoren
        public DrCmdValue(String result)
            : base(result)
        {
            Initialize();
        }

        DrCmdValue(DrCmdValue orig)
            : base(orig)
        {
        }
        #endregion

        #region Methoden
        /// <summary>
        /// Empty: no fields are derived from the result.
        /// </summary>
        void Initialize()
        {
        }
        #endregion

        #region IClonableCmdValue Members

        public override Object Clone()
        {
            return new DrCmdValue(this);
        }

        #endregion
    }
}
