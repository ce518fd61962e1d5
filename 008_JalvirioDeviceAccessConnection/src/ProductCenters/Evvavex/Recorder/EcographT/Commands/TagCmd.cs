/*
 * Defines the EcographT command with a fixed request text for the tag, and the value that parses
 * its reply. TagCmd overrides no DoWork, so the base class's send-and-read behaviour applies, and
 * it supplies only the request and the result type. TagCmdValue checks the return code and stores
 * the tag from the EcoTTagCmdDataKeys split.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Commands
{
    internal sealed class TagCmd : RecorderCmdBase
    {
        public TagCmd(PCWCommunicationBase comm)
            : base(comm) { }

        protected override Type ResultType { get { return typeof (TagCmdValue); } }

        /// <summary>
        /// Unlike KeepAliveCmd, the request text comes from an overridden Cmd property rather than
        /// an assignment in the constructor.
        /// </summary>
        protected override String Cmd { get { return "RU_NAME;0"; } }
    }

    internal sealed class TagCmdValue : RecorderCmdValue
    {
        public TagCmdValue(String result)
            : base(result)
        {
            Initialize();
        }

        private TagCmdValue(TagCmdValue orig)
            : base(orig) { Tag = orig.Tag; }

        private void Initialize()
        {
            List<string> resultSet = Value<List<string>>(typeof(EcoTTagCmdDataKeys));
            
            for (int i = 0; i < resultSet.Count; i++)
            {
                switch (i)
                {
                    case (int)EcoTTagCmdDataKeys.ReturnCode:
                        // Int32.Parse throws on non-numeric text and there is no catch, so
                        // construction fails for such a reply. A code above zero is an error; 0 or
                        // below passes.
                        if (Int32.Parse(resultSet[i]) > 0)
                        {
                            Logger.Error("TagCmdValue.Initialize Unknown Value == 0.");
                            IsValid = false;
                        }
                        break;

                    case (int) EcoTTagCmdDataKeys.Tag:
                        Tag = resultSet[i];
                        break;

                    // Extra positions are logged and clear IsValid.
                    default:
                        Logger.Error("TagCmdValue.Initialize Unknown DbCmdDataKey.");
                        IsValid = false;
                        break;
                }
            }
        }

        public String Tag { get; private set; }

        public override object Clone()
        {
            return new TagCmdValue(this);
        }
    }
}
