/*
 * A diagram text node that holds a font family, size and style, each exposed to the property grid
 * through a localized attribute and a type converter. Every setter stores the value and then
 * raises a property-change event carrying the matching key, the node's Uuid and the new value.
 * Serialization adds these three fields on top of the base node's data, and Clone builds a copy
 * through a private copy constructor.
 */
#region Usings

using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources; 

#endregion //Usings

namespace Jalvirio.Diagramer.Application.Nodes
{
    /// <summary>
    /// Textnode
    /// </summary>
    [Serializable]   
    public class TextNode : GlobalizedNodeBase
    {
        /// <summary>
        /// This is the initial value of the fontSize field.
        /// </summary>
        public const byte DefaultFontSize = 10;
        public const FontStyle DefaultFontStyle = FontStyle.Regular;
        public const FontFamilyKeys DefaultFontFamily = FontFamilyKeys.DefaultFontFamilyKey;

        /// <summary>
        /// Style text property.
        /// </summary>
        private FontStyleKeys fontStyle;

        /// <summary>
        /// Style font.
        /// </summary>
        private FontFamilyKeys fontFamily;

        /// <summary>
        /// Size of font.
        /// </summary>
        private byte fontSize = DefaultFontSize;

        /// <summary>
        /// Initializes a new instance of the Diagramer.Nodes.TextNode class.
        /// </summary>
        public TextNode(ITarget target)
            : base(target)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Diagramer.Nodes.TextNode class.
        /// </summary>
        /// <param name="orig">Node for copy.</param>
        private TextNode(TextNode orig)
            : base(orig)
        {
            // The values go through the setters, so building a copy raises three change events for
            // it.
            TextSize = orig.TextSize;
            Font = orig.Font;
            TextStyle = orig.TextStyle;
        }

        /// <summary>
        /// The base constructor reads its own data first. The three values here use the keys
        /// written by GetObjectData, with the two enums stored as int.
        /// </summary>
        public TextNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            TextSize = (byte)info.GetValue("TextSize", typeof(byte));
            Font = (FontFamilyKeys)info.GetValue("Font", typeof(int));
            TextStyle = (FontStyleKeys)info.GetValue("TextStyle", typeof(int));
        }

        public override string Description {  get { return Strings.TextNodeDescription; } }

        [GlobalizedProperty("NodeBaseNameName", "NodeBaseNameDescription", "DocumentCommonCategory", 0)]
        public override string Name { get { return string.Format("{0} {1}", Strings.TextNodeName, Id); } }
        public override string Tooltip { get { return Strings.TextNodeTooltip; } }

        [Browsable(false)]
        public string BackgroundImagePath { get; set; }

        [Browsable(false)]
        public Color Border { get; set; }

        [GlobalizedProperty("TextNodeFontFamilyName", "TextNodeFontFamilyDescription", "DocumentCommonCategory", 9)]
        [TypeConverter(typeof(FontFamilyEnumConverter))]
        public FontFamilyKeys Font
        {
            get
            {
                return fontFamily;
            }
            set
            {
                fontFamily = value;
                // The event reports the new family as its int value.
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.FontFamily, Uuid, (int)fontFamily));
            }
        }

        [GlobalizedProperty("TextNodeFontSizeName", "TextNodeFontSizeDescription", "DocumentCommonCategory", 11)]
        [TypeConverter(typeof(FontSizeConverter))]
        public byte TextSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                fontSize = value;
                // The byte size is sent as the event value unchanged.
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.FontSize, Uuid, fontSize));
            }
        }

        [GlobalizedProperty("TextNodeFontStyleName", "TextNodeFontStyleDescription", "DocumentCommonCategory", 10)]
        [TypeConverter(typeof(FontStyleEnumConverter))]
        public FontStyleKeys TextStyle
        {
            get
            {
                return fontStyle;
            }
            set
            {
                fontStyle = value;
                // The event reports the new style as its int value.
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.FontStyle, Uuid, (int)fontStyle));
            }
        }

        public override object Clone()
        {
            // Delegates to the copy constructor.
            return new TextNode(this);
        }

        #region Serialization

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The base data is written first, then the three font fields. The keys and types must
            // match the reads in the deserialization constructor.
            base.GetObjectData(info, context);
            info.AddValue("TextSize", TextSize);
            info.AddValue("TextStyle", (int)TextStyle);
            info.AddValue("Font", (int)Font);
        }

        #endregion // Serialization
    } 
}
