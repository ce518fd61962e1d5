/*
 * Draws a value string, a unit string and an optional channel name as one filled and stroked
 * outline path inside a Nevron composite shape. Positions and sizes come from per-font-size tuning
 * constants. The constructors store the settings and build the path at once. The Update methods
 * only store new settings, set IsDirty and Invalidate, and Paint rebuilds the path on the next
 * paint. The Location setter adds per-size offsets to incoming points, and TargetLocation
 * subtracts them again, so callers and saved data use offset-free coordinates. After each rebuild,
 * the path's width and height are pushed to the INode held in Tag.
 */
#region Usings

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Nevron.Diagram;
using Nevron.GraphicsCore;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Common;
using Jalvirio.Diagramer.Resources; 

#endregion // Usings

namespace Jalvirio.Diagramer.Application.Nodes
{
    #region "TargetShape"

    /// <summary>
    /// State goes through GetObjectData and the SerializationInfo constructor, which must use the
    /// same keys and value types.
    /// </summary>
    [Serializable]
    public class TargetShape : NCompositeShape, ISerializable
    {
        #region Fields

        /// <summary>
        /// These four offsets are cached by UpdateChannelShown and UpdateFontSize and are read by
        /// the Location setter and TargetLocation. They stay zero until one of those methods runs,
        /// including after construction or deserialization.
        /// </summary>
        private int channelNameDx;
        private int channelNameDy;
        private int fontSizeDx;
        private int fontSizeDy;

        #endregion // Fields

        #region Constructor

        /// <summary>
        /// No path is built here, so Primitives stays empty until something calls
        /// CreateGraphicsPath.
        /// </summary>
        public TargetShape()
        { }

        public TargetShape(string fontFamily, int fontSize, TextAlignKeys align, Color borderColor, Color fillColor, bool isChannelNameShown, string channelName)
        {
            Initialize(fontFamily, fontSize, align, borderColor, fillColor, isChannelNameShown, channelName);
        }

        /// <summary>
        /// This reads the values written by GetObjectData. TextAlign and both colors come back from
        /// their stored int form.
        /// </summary>
        public TargetShape(SerializationInfo info, StreamingContext context)
        {
            FontSize = (int)info.GetValue("FontSize", typeof(int));
            FontFamily = (string)info.GetValue("FontFamily", typeof(string));
            BorderColor = Color.FromArgb((int)info.GetValue("BorderColor", typeof(int)));
            FillColor = Color.FromArgb((int)info.GetValue("FillColor", typeof(int)));

            TextAlign = (TextAlignKeys)info.GetValue("TextAlign", typeof(int));

            Value = (string)info.GetValue("Value", typeof(string));
            Unit = (string)info.GetValue("Unit", typeof(string));
            IsChannelNameShown = (bool)info.GetValue("IsChannelNameShown", typeof(bool));
            ChannelName = (string)info.GetValue("ChannelName", typeof(string));

            // The saved offset-free location is kept only in these properties and is not applied
            // to Location here.
            SerializedLocationX = (int)info.GetValue("SerializedLocationX", typeof(int));
            SerializedLocationY = (int)info.GetValue("SerializedLocationY", typeof(int));

            // The path is rebuilt from the restored settings, but the cached offsets are still
            // zero at this point.
            CreateGraphicsPath();
        } 

        #endregion //Constructor


        #region "Properties"

        public bool IsChannelNameShown { get; private set; }
        public string ChannelName { get; set; }
        public string Value { get; private set; }
        public string Unit { get; private set; }
        public string FontFamily { get; private set; }
        public int FontSize { get; private set; }
        public Color FillColor { get; private set; }
        public Color BorderColor { get; private set; }
        public TextAlignKeys TextAlign { get; private set; }

        /// <summary>
        /// These are set only by the deserialization constructor and hold the TargetLocation that
        /// was current when the shape was saved.
        /// </summary>
        public int SerializedLocationX { get; private set; }
        public int SerializedLocationY { get; private set; }

        #endregion //"Properties"


        #region Initialization

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize(string fontFamily, int fontSize, TextAlignKeys align, Color borderColor, Color fillColor, bool isChannelNameShown, string channelName)
        {
            FontFamily = fontFamily;
            FontSize = fontSize;
            BorderColor = borderColor;
            FillColor = fillColor;
            TextAlign = align;

            // The value text is the font size followed by ",0 ", for example 24 becomes "24,0 ".
            // Because it contains a comma, CreateGraphicsPath uses the comma branch when choosing
            // the unit's vertical shift j.
            Value = string.Format("{0},0 ", FontSize);
            Unit = string.Format("{0}", Strings.DefaultUnit);

            IsChannelNameShown = isChannelNameShown;
            ChannelName = channelName;
            UseOriginalLocation = false;

            CreateGraphicsPath();
        }

        /// <summary>
        /// This appends a new path primitive without clearing the old ones, so Paint and Clone
        /// remove existing primitives first.
        /// </summary>
        private void CreateGraphicsPath()
        {
            float valueEmSize = ConvertFontSizeInPixelToEmSize(FontFamily, FontSize);
            // The unit and channel name always start from a fixed 16-pixel size, whatever FontSize
            // is.
            float unitEmSize = ConvertFontSizeInPixelToEmSize(FontFamily, 16);
            var graphicspath = new GraphicsPath();

            var xOffset = 0;
            var yOffset = 0;
            var unitSpacing = 0;
            // i and n offset the channel name from the text's top-left corner, j shifts the unit
            // up from the value's bottom edge, and p is the style passed to AddString, where 1
            // means bold.
            int j = 0, i = 0, n = 0, p = 0;
            // A FontSize outside the four FontSizeKeys values, such as 10, leaves every adjustment
            // at zero and the em sizes unreduced.
            switch (FontSize)
            {
                case (int)FontSizeKeys.Small:
                    valueEmSize -= 0.6F;
                    unitEmSize -= 0.5F;
                    i = -1;
                    n = -19;
                    j = (Value.IndexOf(',') >= 0) ? -14 : -12;
                    unitSpacing = 3;
                    yOffset = 0;
                    xOffset = 0;
                    break;
                case (int)FontSizeKeys.Medium:
                    valueEmSize -= 0.8F;
                    unitEmSize -= 0.4F;
                    i = -2;
                    n = -18;
                    j = (Value.IndexOf(',') >= 0) ? -14 : -12;
                    unitSpacing = 4;
                    yOffset = 0;
                    xOffset = 0;
                    break;
                case (int)FontSizeKeys.Large:
                    valueEmSize -= 1.2F;
                    unitEmSize -= 0.9F;
                    i = -1;
                    n = -18;
                    j = (Value.IndexOf(',') >= 0) ? -16 : -11;
                    unitSpacing = 5;
                    yOffset = 0;
                    xOffset = 0;
                    break;
                case (int)FontSizeKeys.ExtraLarge:
                    valueEmSize -= 2.5F;
                    p = 1;
                    unitEmSize -= 0.6F;
                    i = -3;
                    n = -22;
                    // For ExtraLarge, j is -19 when Value contains a comma and -12 otherwise. Only
                    // this case sets p, so only the ExtraLarge value text is bold.
                    j = (Value.IndexOf(',') >= 0) ? -19 : -12;
                    unitSpacing = 5;
                    yOffset = 0;
                    xOffset = 0;
                    break;
            }

            var fontFamilyEnum = new FontFamily(FontFamily);
            // The value is drawn first, at the origin, so the later strings can be placed relative
            // to its bounds.
            graphicspath.AddString(Value, fontFamilyEnum, p, valueEmSize, new Point(xOffset, yOffset), StringFormat.GenericDefault);

            var pathBounds = graphicspath.GetBounds();
            // The unit sits to the right of the value by unitSpacing, and j lifts it from the
            // value's bottom edge. For example, Small with a comma and value bounds X=0, W=40,
            // Y=5, H=20 places the unit at (43, 11).
            var unitLocation = new Point((int)(pathBounds.X + pathBounds.Width + unitSpacing), (int)(pathBounds.Y + pathBounds.Height + j));
            graphicspath.AddString(Unit, new FontFamily(FontFamily), 0, unitEmSize, unitLocation, StringFormat.GenericDefault);


            Point channelNameLocation;
            // The channel name is drawn only when it is both enabled and non-empty. It is placed
            // above the combined value and unit bounds, because n is negative.
            if (IsChannelNameVisible())
            {
                pathBounds = graphicspath.GetBounds();
                channelNameLocation = new Point((int)(pathBounds.X + i), (int)(pathBounds.Y + n));
                graphicspath.AddString(ChannelName, new FontFamily(FontFamily), 0, unitEmSize, channelNameLocation, StringFormat.GenericDefault);
            }

            // All the text becomes a single closed figure, so the fill and stroke styles apply to
            // the glyph outlines.
            var path = new NCustomPath(graphicspath, PathType.ClosedFigure);
            Primitives.AddChild(path);

            Style.FillStyle = new NColorFillStyle(FillColor);
            Style.StrokeStyle = new NStrokeStyle(BorderColor);

            // Labels are removed so that only the path text is visible.
            Labels.RemoveAllChildren();

            // Node width and height follow the final path bounds, with the changes bracketed by
            // BeginUpdate and EndUpdate.
            var node = Tag as INode;
            if (node != null)
            {
                node.BeginUpdate();
                node.Width = graphicspath.GetBounds().Width;
                node.Height = graphicspath.GetBounds().Height;
                node.EndUpdate();
            }
        }
        #endregion // Initialization

        #region Update Methods
        
        /// <summary>
        /// Set by every Update method and by UpdateShapeDependencies, and cleared by Paint after it
        /// rebuilds the path.
        /// </summary>
        private bool IsDirty { get; set; }
        
        private bool IsChannelNameVisible()
        {
            return IsChannelNameShown && !string.IsNullOrEmpty(ChannelName);
        }

        /// <summary>
        /// Returns the vertical offset per size, which depends on channel-name visibility. For
        /// example, Large gives 2 with a channel name and 8 without. Any other size gives 0.
        /// </summary>
        private int GetYOffset()
        {
            switch (FontSize)
            {
                case (int)FontSizeKeys.Small:
                    return (IsChannelNameVisible()) ? 3 : 3;
                case (int)FontSizeKeys.Medium:
                    return (IsChannelNameVisible()) ? 2 : 3;
                case (int)FontSizeKeys.Large:
                    return (IsChannelNameVisible()) ? 2 : 8;
                case (int)FontSizeKeys.ExtraLarge:
                    return (IsChannelNameVisible()) ? 2 : 15;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Every branch returns 0, so the horizontal base offset is currently always zero.
        /// </summary>
        private int GetXOffset()
        {
            switch (FontSize)
            {
                case (int)FontSizeKeys.Small:
                    return (IsChannelNameVisible()) ? 0 : 0;
                case (int)FontSizeKeys.ExtraLarge:
                    return (IsChannelNameVisible()) ? 0 : 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// FontSize is cast to FontSizeKeys, so any size that is not one of the four keys gets 0.
        /// </summary>
        private int GetFontSizeXOffset()
        {
            switch ((FontSizeKeys)FontSize)
            {
                case FontSizeKeys.Small:
                    return 2;
                case FontSizeKeys.Medium:
                    return 2;
                case FontSizeKeys.Large:
                    return 0;
                case FontSizeKeys.ExtraLarge:
                    return -4;
                default:
                    return 0;
            }
        }

        private int GetFontSizeYOffset()
        {
            switch ((FontSizeKeys)FontSize)
            {
                case FontSizeKeys.Small:
                    return 3;
                case FontSizeKeys.Medium:
                    return 3;
                case FontSizeKeys.Large:
                    return 0;
                case FontSizeKeys.ExtraLarge:
                    return -7;
                default:
                    return 0;
            }
        }

        private int GetChannelNameXOffset()
        {
            switch ((FontSizeKeys)FontSize)
            {
                case FontSizeKeys.Small:
                    return (IsChannelNameVisible()) ? 1 : 0;
                case FontSizeKeys.Medium:
                    return (IsChannelNameVisible()) ? 0 : 0;
                case FontSizeKeys.Large:
                    return (IsChannelNameVisible()) ? 0 : 0;
                case FontSizeKeys.ExtraLarge:
                    return (IsChannelNameVisible()) ? -1 : -1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Reserves vertical room for the channel name drawn above the text. For example, Medium
        /// gives 15 when the name is visible and 0 otherwise.
        /// </summary>
        private int GetChannelNameYOffset()
        {
            switch ((FontSizeKeys)FontSize)
            {
                case FontSizeKeys.Small:
                    return (IsChannelNameVisible()) ? 16 : 0;
                case FontSizeKeys.Medium:
                    return (IsChannelNameVisible()) ? 15 : 0;
                case FontSizeKeys.Large:
                    return (IsChannelNameVisible()) ? 16 : 0;
                case FontSizeKeys.ExtraLarge:
                    return (IsChannelNameVisible()) ? 20 : 0;
                default:
                    return 0;
            }
        }


        private void ClearGraphicsPath()
        {
            Primitives.RemoveAllChildren();
        }

        /// <summary>
        /// Scales the pixel size by em height divided by line spacing, using bold font metrics,
        /// then rounds. With assumed metrics of em height 2048 and line spacing 2458, 24 px gives
        /// about 20.0, which rounds to 20. Zero or negative sizes return 1.
        /// </summary>
        private float ConvertFontSizeInPixelToEmSize(string fontFamily, int sizeInPixel)
        {
            if (sizeInPixel <= 0)
                return 1.0f;

            var font = new Font(fontFamily, (float)sizeInPixel, FontStyle.Bold, GraphicsUnit.Pixel);
            var emHeight = font.FontFamily.GetEmHeight(font.Style);
            var lineSpacing = font.FontFamily.GetLineSpacing(font.Style);

            var emSize = (float)sizeInPixel * ((float)emHeight / lineSpacing);

            return (float)Math.Round(emSize);
        }

        /// <summary>
        /// Copies only the drawing settings. The cached offsets, dirty flags and
        /// UseOriginalLocation are not copied. A null source does nothing.
        /// </summary>
        private void Copy(TargetShape src)
        {
            if (src == null)
                return;

            FontFamily = src.FontFamily;
            FontSize = src.FontSize;
            BorderColor = src.BorderColor;
            FillColor = src.FillColor;
            TextAlign = src.TextAlign;
            Value = src.Value;
            Unit = src.Unit;
            IsChannelNameShown = src.IsChannelNameShown;
            ChannelName = src.ChannelName;
        }

        /// <summary>
        /// The offsets are recomputed because visibility changes them. They take effect only in
        /// later Location sets and TargetLocation reads.
        /// </summary>
        public void UpdateChannelShown(bool isShown)
        {
            IsDirty = true;
            IsChannelNameShown = isShown;

            fontSizeDx = GetFontSizeXOffset();
            fontSizeDy = GetFontSizeYOffset();

            channelNameDx = GetChannelNameXOffset();
            channelNameDy = GetChannelNameYOffset();

            Invalidate();
        }

        /// <summary>
        /// Only the name is stored here. The path is rebuilt on the next Paint.
        /// </summary>
        public void UpdateChannelName(string channelName)
        {
            IsDirty = true;
            ChannelName = channelName;
            Invalidate();
        }

        /// <summary>
        /// A new value can also change j, because j depends on whether the text contains a comma.
        /// </summary>
        public void UpdateText(string text)
        {
            IsDirty = true;
            Value = text;
            Invalidate();
        }

        public void UpdateUnit(string unit)
        {
            IsDirty = true;
            Unit = unit;
            Invalidate();
        }

        /// <summary>
        /// The size offsets and channel offsets are recomputed together, because both are chosen by
        /// FontSize.
        /// </summary>
        public void UpdateFontSize(int size)
        {
            IsDirty = true;
            
            FontSize = size;

            fontSizeDx = GetFontSizeXOffset();
            fontSizeDy = GetFontSizeYOffset();

            channelNameDx = GetChannelNameXOffset();
            channelNameDy = GetChannelNameYOffset();

            Invalidate();
        }

        /// <summary>
        /// This needs an existing path primitive at index 0. It shifts base.Location by the current
        /// path width, to the left for Right and to the right otherwise, and it bypasses the offset
        /// logic of the overridden setter. It then moves the node to the offset-free
        /// TargetLocation.
        /// </summary>
        public void UpdateTextAlign(TextAlignKeys align)
        {
            IsDirty = true;
            TextAlign = align;

            var path = (NCustomPath)Primitives.Children(null)[0];
            var bounds = path.Path.GetBounds();
            if (TextAlign == TextAlignKeys.Right)
                base.Location = new NPointF((float)Math.Round(base.Location.X - bounds.Width), base.Location.Y);
            else
                base.Location = new NPointF((float)Math.Round(base.Location.X + bounds.Width), base.Location.Y);

            var node = Tag as INode;
            if (node != null)
            {
                node.BeginUpdate();
                node.X = (float)TargetLocation.X;
                node.Y = (float)TargetLocation.Y;
                node.EndUpdate();
            }

            Invalidate();
        }
        #endregion // Update Methods

        #region Property overrides

        /// <summary>
        /// Returns the base location minus all offsets, rounded. For example, with Location (100,
        /// 50), size Large, a visible channel name and offsets cached after UpdateFontSize, X stays
        /// 100 and Y is 50 - 2 - 0 - 16 = 32.
        /// </summary>
        public Point TargetLocation
        {
            get
            {
                return new Point((int)Math.Round(Location.X - GetXOffset() - fontSizeDx - channelNameDx), 
                                 (int)Math.Round(Location.Y - GetYOffset() - fontSizeDy - channelNameDy));
            }
        }
        /// <summary>
        /// Callers set these flags before assigning Location, to choose which axes receive the
        /// offsets.
        /// </summary>
        public bool IsLocationXDirty { get; set; }
        public bool IsLocationYDirty { get; set; }
        public bool IsLocationDirty { get; set; }
        public bool UseOriginalLocation { get; set; }
        /// <summary>
        /// When UseOriginalLocation is false, the offsets are added only to the axes that are
        /// flagged, and if nothing is flagged the assignment is ignored. When it is true, the point
        /// is applied as given and the flag is cleared. For example, setting (100, 32) with
        /// IsLocationDirty in the state above gives (100, 50), the reverse of TargetLocation.
        /// </summary>
        public override NPointF Location
        {
            get
            {
                return base.Location;
            }

            set
            {
                if (!UseOriginalLocation)
                {
                    if (IsLocationDirty || IsLocationYDirty)
                        value.Y = value.Y + (GetYOffset() + fontSizeDy + channelNameDy);
                    if (IsLocationDirty || IsLocationXDirty)
                        value.X = value.X + (GetXOffset() + fontSizeDx + channelNameDx);

                    if (IsLocationDirty || IsLocationXDirty || IsLocationYDirty)
                        base.Location = value;
                }
                else
                {
                    UseOriginalLocation = false;
                    base.Location = value;
                }

                // All three flags are cleared after every set, so each flag applies to one
                // assignment only.
                IsLocationDirty = false;
                IsLocationYDirty = false;
                IsLocationXDirty = false;
            }
        }

        /// <summary>
        /// Gets the abilities.
        /// </summary>
        public override NAbilities Abilities
        {
            get
            {
                // The base mask is kept, but rotation, tracker editing, copying and in-place
                // editing are switched off.
                return new NAbilities(base.Abilities.Mask) { Rotate = false, TrackersEdit = false, Copy = false, InplaceEdit = false };
            }
        }

        /// <summary>
        /// Overrides the base method
        /// </summary>
        public override void FlipX(CoordinateSystem system, NPointF pin)
        {
            // NOP
        }

        /// <summary>
        /// Overrides the base method
        /// </summary>
        public override void FlipY(CoordinateSystem system, NPointF pin)
        {
            // NOP
        }

        /// <summary>
        /// Determines whether [can bring forward].
        /// </summary>
        public override bool CanBringForward()
        {
            // The shape's z-order cannot be changed from the diagram.
            return false;
        }
        /// <summary>
        /// Determines whether [can send backward]. 
        /// </summary>
        public override bool CanSendBackward()
        {
            return false;
        }
        /// <summary>
        /// Determines whether [can connect points] [the specified foreign point].
        /// </summary>
        public override bool CanConnectPoints(NConnectionPoint foreignPoint, NConnectionPoint ownPoint)
        {
            // The shape refuses every connection.
            return false;
        }
        /// <summary>
        /// Performs custom painting for this object.
        /// </summary>
        public override void Paint(NPaintContext context)
        {
            // Rebuilding only when dirty lets several updates merge into one path rebuild and one
            // node resize.
            if (IsDirty)
            {
                Primitives.RemoveAllChildren();
                CreateGraphicsPath();
                IsDirty = false;
            }

            if (Visible)
            {
                base.Paint(context);
            }
        }

        public override void UpdateShapeDependencies()
        {
            // Any change to dependencies forces a path rebuild on the next Paint.
            IsDirty = true;
            base.UpdateShapeDependencies();
        }

        /// <summary>
        /// Returns true if this element can paint itself in the given context.
        /// </summary>
        /// <param name="context">Paint context.</param>
        /// <returns>True if this element can paint itself in the given context, false otherwise.</returns>
        public override bool CanPaint(NPaintContext context)
        {
            return true;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public override object Clone()
        {
            // The base clone's primitives are cleared, the settings are copied and a fresh path is
            // built, so the clone draws from its own path.
            var clone = (TargetShape)(base.Clone());
            clone.ClearGraphicsPath();
            clone.Copy(this);
            clone.CreateGraphicsPath();
            return clone;
        }
        #endregion // Property overrides

        #region Serialization

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Colors are saved as ARGB ints, and TextAlign is saved as an int, to match the reads
            // in the constructor.
            info.AddValue("FontFamily", FontFamily);
            info.AddValue("FontSize", FontSize);
            info.AddValue("BorderColor", BorderColor.ToArgb());
            info.AddValue("FillColor", FillColor.ToArgb());

            info.AddValue("TextAlign", (int)TextAlign);

            info.AddValue("Value", Value);
            info.AddValue("Unit", Unit);
            info.AddValue("IsChannelNameShown", IsChannelNameShown);
            info.AddValue("ChannelName", ChannelName);

            // The offset-free TargetLocation is saved rather than the raw Location.
            info.AddValue("SerializedLocationX", TargetLocation.X);
            info.AddValue("SerializedLocationY", TargetLocation.Y);
        }

        #endregion //Serialization

        #region "Attributes"

        /// <summary>
        /// Font size.
        /// </summary>
        public enum FontSizeKeys
        {
            /// <summary>
            /// None
            /// </summary>
            None = 0,

            /// <summary>
            /// Small
            /// </summary>
            Small = 16,

            /// <summary>
            /// Medium
            /// </summary>
            Medium = 24,

            /// <summary>
            /// Large
            /// </summary>
            Large = 38,

            /// <summary>
            /// Extra large
            /// </summary>
            ExtraLarge = 78,
        }


        /// <summary>
        /// Text alignment.
        /// </summary>
        public enum TextAlignKeys
        {
            /// <summary>
            /// Left
            /// </summary>
            Left = 0,

            /// <summary>
            /// Right
            /// </summary>
            Right = 1
        }

        #endregion // "Attributes"
    } 

    #endregion
}
