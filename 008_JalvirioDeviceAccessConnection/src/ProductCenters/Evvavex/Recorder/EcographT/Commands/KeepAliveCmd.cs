/*
 * Defines a keep-alive command that sends a fixed echo request text through the base command
 * class, plus a value type that checks the reply. KeepAliveValue splits the reply with
 * EcoTEchoCmdDataKeys, checks the return code and stores the echoed text. It clears IsValid for
 * unexpected positions.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Commands
{
    internal sealed class KeepAliveCmd : RecorderCmdBase
    {
        public KeepAliveCmd(PCWCommunicationBase communication)
            : base(communication)
        {
            // The request text is assigned through Cmd in the constructor, and ResultType names
            // KeepAliveValue as the reply type.
            Cmd = "ECHOHelloW";
        }

        protected override Type ResultType { get { return typeof(KeepAliveValue); } }
    }

    internal class KeepAliveValue : RecorderCmdValue
    {
        public KeepAliveValue(String result)
            : base(result)
        {
            Initialize();
        }

        private KeepAliveValue(KeepAliveValue orig)
            : base(orig) { }

        private void Initialize()
        {
            List<string> resultSet = Value<List<string>>(typeof(EcoTEchoCmdDataKeys));

            for (int i = 0; i < resultSet.Count; i++)
            {
                switch (i)
                {
                    case (int)EcoTEchoCmdDataKeys.ReturnCode:
                        // Int32.Parse throws on non-numeric text and nothing here catches it, so
                        // such a reply fails construction. Codes above zero are errors; 0 and
                        // negative codes pass.
                        if (Int32.Parse(resultSet[i]) > 0)
                        {
                            Logger.Error("KeepAliveValue.Initialize Unknown Value == 0.");
                            IsValid = false;
                        }
                        break;

                    case (int) EcoTEchoCmdDataKeys.Echo:
                        Echo = resultSet[i];
                        break;

                    // Any position other than the return code and the echo is logged and
                    // invalidates the value.
                    default:
                        Logger.Error("KeepAliveValue.Initialize Unknown DbCmdDataKey.");
                        IsValid = false;
                        break;
                }
            }
        }

        public String Echo { get; private set; }

        public override object Clone()
        {
            return new KeepAliveValue(this);
        }
    }
}
