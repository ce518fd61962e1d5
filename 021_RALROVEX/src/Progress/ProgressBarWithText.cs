/*
 * Draws the control's Text centred over a standard progress bar after each paint message.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Progress
{
    /// <summary>
    /// Represents a ProgressBar that can also show a Text.
    /// </summary>
    public class ProgressBarWithText : ProgressBar
    {
        private const int WM_PAINT = 0xF;

        /// <summary>
        /// The attributes make Font, and Text below, visible in the designer's property grid and in
        /// IntelliSense. Both accessors only pass through to the base.
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        protected override void WndProc(ref Message m)
        {
            // The base paints the bar first, so text drawn afterwards lands on top of it. When the
            // text is empty, nothing extra is drawn.
            base.WndProc(ref m);

            if ((m.Msg == WM_PAINT) && !string.IsNullOrEmpty(Text))
            {
                DrawText();
            }
        }

        private void DrawText()
        {
            using (Graphics graphics = CreateGraphics())
            {
                // Centres the text. For a width of 200 and a measured text width of 60, x is 100 -
                // 30 = 70.
                float x = (Width / 2f) - (graphics.MeasureString(Text, Font).Width / 2f);
                float y = (Height / 2f) - (graphics.MeasureString(Text, Font).Height / 2f);

                using (Brush brush = new SolidBrush(ForeColor))
                {
                    graphics.DrawString(Text, Font, brush, new PointF(x, y));
                }
            }
        }
    }
}
