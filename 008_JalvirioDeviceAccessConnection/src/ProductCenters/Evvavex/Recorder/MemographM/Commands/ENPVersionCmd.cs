/*
 * Sends the fixed request RENP_VER;0 and parses the reply into the ENPVersion string.
 * ENPVersionCmd names ENPVersionCmdValue as its result type. That class reads the reply list by
 * position, checks the return code and stores the version text.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands
{
    internal sealed class ENPVersionCmd : RecorderCmdBase
    {
        public ENPVersionCmd(PCWCommunicationBase communication)
            : base(communication) { }

        protected override Type ResultType { get { return typeof(ENPVersionCmdValue); } }
        
        protected override String Cmd { get { return "RENP_VER;0"; } }
    }

    internal class ENPVersionCmdValue : RecorderCmdValue
    {
        public ENPVersionCmdValue(String result)
            : base(result)
        {
            Initialize();
        }

        /// <summary>
        /// Clone builds its copy through this constructor, which passes orig to the base copy
        /// constructor and sets nothing itself.
        /// </summary>
        private ENPVersionCmdValue(ENPVersionCmdValue orig)
            : base(orig) { }

        private void Initialize()
        {
            List<string> resultSet = Value<List<string>>(typeof(ENPVersionCmdDataKeys));

            // Each list position is matched to an ENPVersionCmdDataKeys value; a missing version
            // field leaves ENPVersion null.
            for (int i = 0; i < resultSet.Count; i++)
            {
                switch (i)
                {
                    case (int)ENPVersionCmdDataKeys.ReturnCode:
                        // A positive return code marks the value invalid without stopping the
                        // loop, so a later version field is still stored.
                        if (Int32.Parse(resultSet[i]) > 0)
                        {
                            Logger.Error("ENPVersionCmdValue.Initialize Unknown Value == 0.");
                            IsValid = false;
                        }
                        break;

                    case (int)ENPVersionCmdDataKeys.ENPVersion:
                        ENPVersion = resultSet[i];
                        break;

                    // Positions beyond the known keys land here and also mark the value invalid.
                    default:
                        Logger.Error("ENPVersionCmdValue.Initialize Unknown DbCmdDataKey.");
                        IsValid = false;
                        break;
                }
            }
        }

        public String ENPVersion { get; private set; }

        public override object Clone()
        {
            return new ENPVersionCmdValue(this);
        }
    }
}
