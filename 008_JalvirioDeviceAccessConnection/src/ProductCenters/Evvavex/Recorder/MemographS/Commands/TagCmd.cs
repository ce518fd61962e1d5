/*
 * Reads a tag string from the recorder. TagCmd always sends the same fixed text command.
 * TagCmdValue reads two string frames from the reply. The first is a numeric return code and the
 * second is the tag.
 */
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands
{
    internal sealed class TagCmd : RecorderCmdBase
    {
        public TagCmd(PCWCommunicationBase communication)
            : base(communication)
        {
        }

        protected override System.Type ResultType
        {
            get { return typeof(TagCmdValue); }
        }

        protected override string Cmd
        {
            // Fixed command text, sent unchanged on every call.
            get { return "R10000;0"; }
        }
    }

    internal class TagCmdValue : RecorderCmdValue
    {
        public TagCmdValue(string result)
            : base(result)
        {
            Initialize();
        }

        private TagCmdValue(TagCmdValue orig)
            : base(orig)
        {
            Tag = orig.Tag;
        }

        #region private methods

        private void Initialize()
        {
            var tmpResult = Value<System.Collections.Generic.List<string>>(typeof(TagCmdDataKeys));

            // Frame 0 is the return code and frame 1 is the tag; any further frame marks the value
            // invalid.
            for (var i = 0; i < tmpResult.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        // int.Parse throws on a non-numeric code, and nothing catches it here, so
                        // it escapes the constructor. A positive code marks the value invalid,
                        // while zero or a negative code is accepted.
                        if (int.Parse(tmpResult[i]) > 0)
                        {
                            Logger.Error("TagCmdValue.Initialize Unknown Value == 0.");
                            IsValid = false;
                        }
                        break;
                    case 1:
                        Tag = tmpResult[i];
                        break;
                    default:
                        Logger.Error("TagCmdValue.Initialize Unknown DbCmdDataKey.");
                        IsValid = false;
                        break;
                }
            }
        }

        #endregion

        #region override methods

        public string Tag { get; private set; }

        /// <summary>
        /// The copy constructor copies only Tag besides what the base copies.
        /// </summary>
        public override object Clone()
        {
            return new TagCmdValue(this);
        }
        #endregion
    }
}
