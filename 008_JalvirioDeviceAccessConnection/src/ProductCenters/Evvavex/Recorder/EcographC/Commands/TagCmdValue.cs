/*
 * Parses the reply to a tag request from a byte split into return code and tag text. Initialize,
 * called from the constructor, checks the return code, decodes the tag and flags any other
 * position as invalid.
 */
#region Using Directives

using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using System.Collections.Generic;
using System.Text;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal class TagCmdValue : RecorderBinaryCmdValue
    {
        public TagCmdValue(byte[] result)
            : base(result)
        {
            Initialize();
        }

        private TagCmdValue(TagCmdValue orig)
            : base(orig)
        {
            Tag = orig.Tag;
        }

        public string Tag { get; private set; }

        private void Initialize()
        {
            var values = Value<List<byte[]>>(typeof(TagCmdDataKeys));

            for (int i = 0; i < values.Count; i++)
            {
                switch (i)
                {
                    case (int)TagCmdDataKeys.ReturnCode:
                        // The first byte is compared with the character '0' (0x30). '0' or any
                        // lower byte passes, while '1' or any higher byte is logged and
                        // invalidates the value.
                        if (values[i][0] <= '0')
                            continue;
                        Logger.Error("TagCmdValue.Initialize Unknown Value == 0.");
                        IsValid = false;
                        continue;
                    case (int)TagCmdDataKeys.Program:
                        // The tag bytes are decoded with code page 850, not Encoding.Default.
                        Tag = Encoding.GetEncoding(850).GetString(values[i]);
                        continue;
                }
                // Reached only for positions the switch does not match, because every matched case
                // ends in continue.
                Logger.Error("TagCmdValue.Initialize Unknown DbCmdDataKey.");
                IsValid = false;
            }
        }

        public override object Clone()
        {
            return new TagCmdValue(this);
        }
    }
}
