using System;
using System.Drawing;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Diagram.Targets
{
    /// <summary>
    /// Base of the recorder targets (RSG40, RSG45): 8 channels a group, Arial, a colour palette and the recorder's
    /// defaults, set however the target is made.
    /// </summary>
    [Serializable]
    public abstract class RecorderTargetBase : TargetBase
    {
        protected RecorderTargetBase(TargetKeys key, int groupNumber, int screenWidth, int screenHeight, int[] colorPalette)
            : base(key, groupNumber, screenWidth, screenHeight, 8, new[] { "Arial" }, colorPalette)
        {
            SetDefaults(key);
        }

        protected RecorderTargetBase(RecorderTargetBase orig, TargetKeys key)
            : base(orig)
        {
            SetDefaults(key);
        }

        protected RecorderTargetBase(SerializationInfo info, StreamingContext context, TargetKeys key)
            : base(info, context)
        {
            SetDefaults(key);
        }

        public override bool HasColorPalette
        {
            get { return true; }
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
