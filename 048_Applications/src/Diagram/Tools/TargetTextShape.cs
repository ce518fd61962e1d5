using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Serialization;

using Nevron.Diagram;
using Nevron.Diagram.WinForm;
using Nevron.GraphicsCore;
using Nevron.Dom;

namespace Jalvirio.Diagramer.Application.Diagram.Tools
{
    [Serializable]
    public class TargetTextShape : NTextShape, ISerializable
    {

        public TargetTextShape()
            : this(Resources.Strings.ChannelNodeDefaultText)
        {

        }

        /// Create a new instance of the <see cref="TargetTextShape"/> class
        /// <param name="text">Text to be rendered by this node</param>
        public TargetTextShape(string text)
            : this(text, 0, 0, 100, 100)
        {

        }

        /// Create a new instance of the <see cref="TargetTextShape"/> class
        /// <param name="text">Text to be rendered by this node</param>
        /// <param name="x">The x coordinate</param>
        /// <param name="y">The y coordinate</param>
        /// <param name="width">The width</param>
        /// <param name="height">The height</param>
        public TargetTextShape(string text, float x, float y, float width, float height)
            : base(text, x, y, width, height)
        {
            Initialize();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        protected TargetTextShape(TargetTextShape orig)
            : base(orig.Text, orig.ModelBounds.X, orig.ModelBounds.Y, orig.ModelBounds.Width, orig.ModelBounds.Height)
        {
            Initialize();
        }

        public TargetTextShape(SerializationInfo info, StreamingContext context)
            : this(
            (string)info.GetValue("Text", typeof(string)),
            (float)info.GetValue("X", typeof(float)),
            (float)info.GetValue("Y", typeof(float)),
            (float)info.GetValue("Width", typeof(float)),
            (float)info.GetValue("Height", typeof(float)))
        {
        }

        private void Initialize()
        {
            Style.TextStyle = new NTextStyle()
            {
                Offset = new NPointL(-2, -2),
                StringFormatStyle =
                {
                    HorzAlign = HorzAlign.Center,
                    VertAlign = VertAlign.Center,
                    StringFormatType = StringFormatType.GenericDefault
                },
                FontStyle = new NFontStyle("Arial", 10, FontStyle.Bold | FontStyle.Italic),
                FillStyle = new NColorFillStyle(Color.FromArgb(60, 90, 108))
            };
        }

        /// <summary>
        /// Exposes this node's abilities. Controls the way the node behaves in the editor
        /// </summary>
        public override NAbilities Abilities
        {
            get
            {
                return new NAbilities(base.Abilities.Mask)
                {
                    Rotate = false,
                    TrackersEdit = false
                };
            }
        }

        /// <summary>
        /// Implements ICloneable
        /// </summary>
        public override object Clone()
        {
            return new TargetTextShape(this);
        }

        #region ISerializable

        /// <summary>
        /// Serialization routine
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("X", ModelBounds.X);
            info.AddValue("Y", ModelBounds.Y);
            info.AddValue("Width", ModelBounds.Width);
            info.AddValue("Height", ModelBounds.Height);
            info.AddValue("Text", Text);
        }

        #endregion
    }
}
