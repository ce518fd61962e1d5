/*
 * Reads the tag from a binary reply. Initialize walks the entries Value returns for the
 * TagCmdDataKeys layout, checks the first byte of the first entry and decodes the second entry as
 * the tag.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    internal class TagCmdValue : RecorderBinaryCmdValue
    {
        #region Konstruktoren
        public TagCmdValue(Byte[] result)
			: base(result)
		{
			Initialize();
		}

		TagCmdValue(TagCmdValue orig)
			: base(orig)
		{
			Tag = orig.Tag;
		}
		#endregion

		#region Methoden
		void Initialize()
		{
            List<Byte[]> unpackedByte = this.Value<List<Byte[]>>(typeof(PCWProtocolAdapter.TagCmdDataKeys));
            for (Int32 i = 0; i < unpackedByte.Count; i++)
            {
                switch (i)
                {
                    case 0: // PCWProtocolAdapter.TagCmdDataKeys.Value
                        {
                            // 48 is the ASCII code of '0', so a first byte of '0' or lower passes,
                            // while '1' (49) marks the value invalid.
                            if (unpackedByte[i][0] > 48)
                            {
                                Logger.Error("TagCmdValue.Initialize Unknown Value == 0.");
                                this.IsValid = false;
                            }
                        }
                        break;
                    case 1: // PCWProtocolAdapter.TagCmdDataKeys.Tag
                        {
                            // Decoded with code page 850, so bytes above 127 map to that code
                            // page's characters rather than to the system default's.
                            this.Tag = Encoding.GetEncoding(850).GetString(unpackedByte[i]);
                        }
                        break;
                    // A third or later entry marks the value invalid; this parser has no exception
                    // handler.
                    default:
                        {
                            Logger.Error("TagCmdValue.Initialize Unknown DbCmdDataKey.");
                            this.IsValid = false;
                        }
                        break;
                }
            }
		}
		#endregion

        #region Eigenschaften
        public String Tag
        {
            get;
            private set;
        }
        #endregion

        #region IClonableCmdValue Members

        public override Object Clone()
        {
            return new TagCmdValue(this);
        }

        #endregion
    }
}
