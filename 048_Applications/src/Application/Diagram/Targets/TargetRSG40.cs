using System;
using System.Drawing;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Diagram.Targets
{
    /// <summary>
    /// The RSG40 recorder: a 320 x 240 screen with the 16 standard colours, 8 channels a group.
    /// </summary>
    [Serializable]
    public class TargetRSG40 : TargetBase
    {
        private static readonly int[] Palette =
            {
                0, 0, 0, 128, 0, 0, 0, 128, 0, 128, 128, 0, 0, 0, 128, 128, 0, 128, 0, 128, 128, 192, 192, 192,
                128, 128, 128, 255, 0, 0, 0, 255, 0, 255, 255, 0, 0, 0, 255, 255, 0, 255, 0, 255, 255, 255, 255, 255
            };

        public TargetRSG40(int groupNumber)
            : base(TargetKeys.RSG40, groupNumber, 320, 240, 8, new[] { "Arial" }, Palette)
        {
            SetDefaults(TargetKeys.RSG40);
        }

        protected TargetRSG40(TargetRSG40 orig)
            : base(orig)
        {
            SetDefaults(TargetKeys.RSG40);
        }

        public TargetRSG40(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SetDefaults(TargetKeys.RSG40);
        }

        public override bool HasColorPalette
        {
            get { return true; }
        }

        public override object Clone()
        {
            return new TargetRSG40(this);
        }

        /// <summary>The recorder's defaults: black fill, text and frames, Arial, 8bpp indexed image.</summary>
        private void SetDefaults(TargetKeys key)
        {
            if (string.IsNullOrEmpty(XmlTarget))
                XmlTarget = key.ToString();
            DefaultFontFamily = "Arial";
            DefaultFillColor = Color.Black;
            DefaultBorderColor = Color.Black;
            DefaultTextColor = Color.Black;
            DefaultTextBorderColor = Color.Black;
            DefaultChannelName = Strings.TargetDefaultChannelName;
            ImageFormat = ImageFormatKeys.EightDppIndexed;
            SettingsAccess = new TargetBaseSettingsAccess(this);
        }
    }
}
