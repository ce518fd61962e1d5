/*
 * Checks the text reply to a DD command, which carries only a return code. Initialize, called from
 * the constructor, reads the entries of the DdCmdDataKey split. It clears IsValid when the code is
 * non-zero or when more entries arrive than expected. Clone has no extra state to copy.
 */
using System;
using System.Collections.Generic;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal class DdCmdValue : RecorderCmdValue
    {
        #region Construction
        public DdCmdValue(string result)
            : base(result)
        {
            Initialize();
        }

        private DdCmdValue(DdCmdValue orig)
            : base(orig) { }
        #endregion

        #region Initialization
        private void Initialize()
        {
            List<string> result = Value<List<string>>(typeof(DdCmdDataKey));
            for (int i = 0; i < result.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        int retCode;
                        // Only a numeric non-zero code counts as an error. "0" passes and "3" is
                        // invalid, while non-numeric text such as "ok" is accepted because
                        // TryParse fails.
                        if (int.TryParse(result[i], out retCode) && retCode != 0)
                        {
                            Logger.Error("DdCmdValue.Initialize Unknown DdCmdDataKey.ReturnCode.");
                            IsValid = false;
                        }
                        continue; 
                    // Any entry after the first is logged and invalidates the value.
                    default:
                        Logger.Error("DdCmdValue.Initialize Unknown Value.");
                        IsValid = false;
                        break;
                }
            }
        }
        #endregion

        #region ICloneable Methods
        public override object Clone()
        {
            return new DdCmdValue(this);
        }
        #endregion
    }
}
