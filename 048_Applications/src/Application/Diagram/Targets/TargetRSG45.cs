using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Diagram.Targets
{
    /// <summary>
    /// The RSG45 recorder (also the RSG45 Touch): an 800 x 480 screen with the 216 colours of the 6 x 6 x 6 colour cube,
    /// 8 channels a group.
    /// </summary>
    [Serializable]
    public class TargetRSG45 : TargetBase
    {
        public TargetRSG45(int groupNumber)
            : this(TargetKeys.RSG45, groupNumber)
        {
        }

        public TargetRSG45(TargetKeys key, int groupNumber)
            : base(key, groupNumber, 800, 480, 8, new[] { "Arial" }, ColorCube())
        {
            SetDefaults(key);
        }

        protected TargetRSG45(TargetRSG45 orig)
            : base(orig)
        {
            SetDefaults(orig.Target);
        }

        public TargetRSG45(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SetDefaults(TargetKeys.RSG45);
        }

        public override bool HasColorPalette
        {
            get { return true; }
        }

        public override object Clone()
        {
            return new TargetRSG45(this);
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

        private static int[] ColorCube()
        {
            var palette = new List<int>();
            for (var r = 0; r <= 255; r += 51)
                for (var g = 0; g <= 255; g += 51)
                    for (var b = 0; b <= 255; b += 51)
                        palette.AddRange(new[] { r, g, b });
            return palette.ToArray();
        }
    }
}
