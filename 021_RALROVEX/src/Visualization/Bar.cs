/*
 * Paints a vertical bar gauge for one channel value on a user control. OnPaint stacks text
 * downward from the top (value text, separator, maximum label) and upward from the bottom
 * (description, separator, minimum label), measuring each piece through DrawText. It hands the
 * space left between them to DrawBar. DrawBar fills that span from the bottom in proportion to
 * Value within MinValue and MaxValue, or by on/off state for digital channels. The settings are
 * plain properties read during painting, so a change shows only on the next paint.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.LiveDataInterfaces;
using AutoRanging;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{

    public class Bar : UserControl
    {
        private System.ComponentModel.IContainer components;

        private readonly ToolTip _toolTip = new ToolTip();

        const float MARGIN_TOP = 4;
        const float MARGIN_BOTTOM = 4;
        const float MARGIN_LEFT = 40;
        const float MARGIN_RIGHT = 40;
        const float GAP_HEIGHT = 3;


        const double TORLERANCE = 0.001;
        
        /// <summary>
        /// The style flags make the control draw everything itself in OnPaint into a double buffer
        /// and repaint on each resize. InitBarProperties runs after InitializeComponent, so its
        /// size of 120 by 200 replaces the 180 by 191 set there.
        /// </summary>
        public Bar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);

            InitializeComponent();

            InitBarProperties();
        }

        private void InitBarProperties()
        {
            // ValueSize is assigned twice, and the later value of 12 is the one that holds.
            ValueSize = 24;
            TextSize = 8;
            ValueSize = 12;
            TextColor = Color.Black;
            // Three help lines split the bar into four equal bands.
            HelpLine = 3;
            BarForeColor = Color.LawnGreen;
            BarBackColor = Color.Black;
            Width = 120;
            Height = 200;
            ChannelType = ChannelTypes.Analog;
            Description = string.Empty;

        }

        public ChannelTypes ChannelType { get; set; }
        public double Value { get; set; }
        public string ValueText { get; set; }
        public int ValueSize { get; set; }

        public Color TextColor { get; set; }
        public int TextSize { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public string Description { get; set; }
        public int HelpLine { get; set; }

        public Color BarForeColor { get; set; }
        public Color BarBackColor { get; set; }

        public bool ShowErrorLabel { get; set; }
        public string Tooltip { get; set; }

        public byte DecimalPlaces { get; set; }

        /// <summary>
        /// Centers the text horizontally, or starts it at x 0 when it is wider than the control;
        /// there it stays on one line, cut off with an ellipsis. With directionUpDown true, y is
        /// the text's top edge; otherwise it is the bottom edge, so bottom labels grow upward. The
        /// measured size is returned so OnPaint can place the next item against it.
        /// </summary>
        private SizeF DrawText(Graphics graphics, string text, Font font, Brush brush, float y, bool directionUpDown)
        {
            var textSize = graphics.MeasureString(text, font);

            var x = Width > textSize.Width ? (((float)Width - textSize.Width) / 2) : 0;

            var drawRectangle = new RectangleF(x, directionUpDown ? y : y - textSize.Height, Width, textSize.Height);

            var stringFormat = new StringFormat
                {
                    Trimming = StringTrimming.EllipsisCharacter,
                    FormatFlags = StringFormatFlags.NoWrap
                };

            graphics.DrawString(text, font, brush, drawRectangle, stringFormat);

            return textSize;
        }
        private void DrawSeperator(Graphics graphics, float y)
        {
            using (var pen = new Pen(Color.Silver, 1))
            {
                graphics.DrawLine(pen, 0, y, Width, y);
            }
        }
        private void DrawBar(Graphics graphics, float yTop, float yBottom)
        {
            // Other channel types get no bar, only the text around it.
            if ((ChannelType != ChannelTypes.Analog) && (ChannelType != ChannelTypes.Digital))
            {
                return;
            }

            var barHeight = (yBottom - yTop) - 2;

            var width = Width - MARGIN_LEFT - MARGIN_RIGHT;

            // The left edge of 40 equals MARGIN_LEFT, and the height adds back the 2 pixels taken
            // from barHeight.
            var barRectangle = new Rectangle(40, (int)yTop, (int)width, (int)barHeight + 2);

            using (var solidBrush = new SolidBrush(BarBackColor))
            {
                graphics.FillRectangle(solidBrush, barRectangle);

                using (var pen = new Pen(Color.SlateGray, 1))
                {
                    // Draw single border
                    graphics.DrawRectangle(pen, barRectangle);

                    // upper is the empty fraction above the fill. With MinValue 0, MaxValue 100
                    // and Value 75 it is 0.25, so the fill starts a quarter of barHeight below the
                    // top. A range no wider than TORLERANCE gives 0, which is a full bar.
                    var upper = Math.Abs(MaxValue - MinValue) > TORLERANCE ? ((MaxValue - Value) / (MaxValue - MinValue)) : 0;

                    // For digital channels, an on state gives 0, a full bar. Off gives 1, which
                    // puts the top of the fill at the bottom of the bar.
                    if (ChannelType == ChannelTypes.Digital)
                    {
                        // Inverse fill!
                        upper = (ControlHelper.IsDigitalStateOn(Value)) ? 0 : 1;
                    }

                    // A Value above MaxValue makes upper negative, and it is clamped to a full
                    // bar. A Value below MinValue makes upper exceed 1, and no fill is drawn.
                    if (upper <= 1)
                    {
                        var height = barHeight * ((upper < 0) ? 0 : upper) + yTop + 1;

                        // Inner area of chart
                        var chartRectangle = new Rectangle(42, (int)height, (int)width - 3, (int)(yBottom - height));

                        solidBrush.Color = BarForeColor;

                        graphics.FillRectangle(solidBrush, chartRectangle);
                    }

                    // Draw white border arround the rectangle
                    graphics.DrawRectangle(Pens.White, new Rectangle(barRectangle.X + 1, barRectangle.Top + 1, barRectangle.Width - 2, barRectangle.Height - 2));

                    // Draw Help-Lines
                    if (ChannelType != ChannelTypes.Digital)
                    {
                        pen.Color = Color.DarkGray;

                        for (var i = 1; i <= HelpLine; i++)
                        {
                            // Line i sits at i/(HelpLine+1) of barHeight below the top. HelpLine 3
                            // puts lines at a quarter, a half and three quarters, and 0 or less
                            // draws none.
                            var y = yTop + (barHeight * i) / (HelpLine + 1);

                            graphics.DrawLine(pen, MARGIN_LEFT, y, Width - MARGIN_RIGHT, y);
                        }
                    }
                }
            }


        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The fonts and brush are built for each paint from the current sizes and color, and
            // disposed at the end of the block.
            using (var textFont = new Font("Arial", TextSize))
            using (var valueFont = new Font("Arial", ValueSize))
            using (Brush textBrush = new SolidBrush(TextColor))
            {
                var topValueSize = DrawText(e.Graphics, ValueText, valueFont, textBrush, MARGIN_TOP, true);

                // Seperator below live value
                DrawSeperator(e.Graphics, MARGIN_TOP + topValueSize.Height + GAP_HEIGHT);

                string maxValueString;

                switch (ChannelType)
                {
                    case ChannelTypes.Analog:
                        maxValueString = UnitConverter.FormatAmountOfDigits(MaxValue, DecimalPlaces);
                        break;
                    case ChannelTypes.Digital:
                        maxValueString = Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.DigitalChannelDefaultValueForOn;
                        break;
                    default:
                        maxValueString = string.Empty;
                        break;
                }
                // The maximum label starts two gaps below the separator under the value text.
                var topLabelSize = DrawText(e.Graphics, maxValueString, textFont, textBrush, MARGIN_TOP + topValueSize.Height + GAP_HEIGHT + GAP_HEIGHT, true);

                // The description is drawn upward from the bottom margin. It must not be null
                // because ToString is called on it; InitBarProperties starts it as an empty
                // string.
                var bottomLabelSize = DrawText(e.Graphics, Description.ToString(CultureInfo.CurrentUICulture), textFont, textBrush, Height - MARGIN_BOTTOM, false);

                if (ShowErrorLabel)
                {
                    // The red band starts one gap above the description, covers its height plus 6
                    // pixels and the full width, and then the description is drawn again in white
                    // on top.
                    e.Graphics.FillRectangle(Brushes.Red, 0, Height - MARGIN_BOTTOM - GAP_HEIGHT - bottomLabelSize.Height, Width, bottomLabelSize.Height + 6);

                    DrawText(e.Graphics, Description.ToString(CultureInfo.CurrentUICulture), textFont, Brushes.White, Height - MARGIN_BOTTOM, false);
                }
                DrawSeperator(e.Graphics, Height - MARGIN_BOTTOM - bottomLabelSize.Height - GAP_HEIGHT);


                string minValueString;

                switch (ChannelType)
                {
                    case ChannelTypes.Analog:
                        minValueString = UnitConverter.FormatAmountOfDigits(MinValue, DecimalPlaces);
                        break;
                    case ChannelTypes.Digital:
                        minValueString = Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.DigitalChannelDefaultValueForOff;
                        break;
                    default:
                        minValueString = string.Empty;
                        break;
                }
                // The minimum label grows upward from two gaps above the lower separator.
                var bottomValueSize = DrawText(e.Graphics, minValueString, textFont, textBrush, Height - MARGIN_BOTTOM - bottomLabelSize.Height - GAP_HEIGHT - GAP_HEIGHT, false);


                // The bar's top adds up everything stacked above it. Example: with a 20-pixel
                // value text and a 14-pixel label, 4+20+3+3+14+3 gives 47.
                var barTop = MARGIN_TOP + topValueSize.Height + GAP_HEIGHT + GAP_HEIGHT + topLabelSize.Height + GAP_HEIGHT;

                // The bar's bottom is the mirror of its top, taking description, minimum label and
                // four gaps off the control's height.
                var barBottom = Height - MARGIN_BOTTOM - bottomLabelSize.Height - GAP_HEIGHT - GAP_HEIGHT - bottomValueSize.Height - GAP_HEIGHT;

                DrawBar(e.Graphics, barTop, barBottom);
            }
            // The tooltip is set again on each paint, so it follows the current Tooltip text.
            _toolTip.SetToolTip(this, Tooltip);
        }

        /// <summary>
        /// Also disposes the tooltip created in the field initializer, along with any designer
        /// components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // Bar
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "Bar";
            Size = new Size(180, 191);
            ResumeLayout(false);
        }
    }
}
