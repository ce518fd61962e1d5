/*
 * Sends the SPEED request and turns the reply's mode field into the IsMaxSpeedAllowed flag.
 * SpeedCmd supplies the command text and the result type. SpeedCmdValue reads the reply list by
 * position against SpeedCmdDataKeys, starting with the return code.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands
{
    internal sealed class SpeedCmd : RecorderCmdBase
    {
        public SpeedCmd(PCWCommunicationBase communication)
            : base(communication) { }

        protected override Type ResultType { get { return typeof(SpeedCmdValue); } }

        protected override String Cmd { get { return "SPEED"; } }
    }

    internal class SpeedCmdValue : RecorderCmdValue
    {
        public SpeedCmdValue(String result)
            : base(result)
        {
            Initialize();
        }

        private SpeedCmdValue(SpeedCmdValue orig)
            : base(orig) { }

        private void Initialize()
        {
            List<string> resultSet = Value<List<string>>(typeof(SpeedCmdDataKeys));

            for (int i = 0; i < resultSet.Count; i++)
            {
                switch (i)
                {
                    // A positive return code marks the value invalid, but the remaining fields are
                    // still parsed; an unparsable code throws.
                    case (int)SpeedCmdDataKeys.ReturnCode:
                        if (Int32.Parse(resultSet[i]) > 0)
                        {
                            Logger.Error("SpeedCmdValue.Initialize Unknown Value == 0.");
                            IsValid = false;
                        }
                        break;

                    case (int)SpeedCmdDataKeys.Mode:
                        // Any nonzero mode counts as allowed, so "0" gives false and "1" or "2"
                        // give true. Byte.Parse throws for text outside 0–255, and a missing mode
                        // field leaves the flag false.
                        IsMaxSpeedAllowed = (Byte.Parse(resultSet[i]) != 0);
                        break;

                    // Positions past the known keys land here and mark the value invalid.
                    default:
                        Logger.Error("SpeedCmdValue.Initialize Unknown DbCmdDataKey.");
                        IsValid = false;
                        break;
                }
            }
        }

        public Boolean IsMaxSpeedAllowed { get; private set; }

        public override object Clone()
        {
            return new SpeedCmdValue(this);
        }
    }
}
