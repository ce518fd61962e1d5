/*
 * Button field that draws a small I-beam glyph in the button text colour after the normal button
 * face; sizing and click handling are inherited from ButtonField.
 */
using System.Drawing;

namespace RenbeTra.SmartFieldPackEditor
{
    public class TextBoxButtonField : ButtonField
    {
        #region Static members
        
        public static readonly string TextBoxButtonFieldName = "textboxbutton";

        #endregion

        #region Constructor

        public TextBoxButtonField()
            : base()
        {
            Name = TextBoxButtonFieldName;
        }

        #endregion

        public override void Draw(Graphics graphics, Rectangle rect, bool selected)
        {
            base.Draw(graphics, rect, selected);

            using (Pen pen = new Pen(OwnerFieldPack.OwnerEditor.DrawManager.GetButtonTextColor(
                OwnerFieldPack.OwnerEditor.Enabled && OwnerFieldPack.Enabled)))
            {
                // The glyph box is 4 pixels wide, centred horizontally, 3 pixels below the top and
                // 8 shorter than the button. For example, a 20x22 rect at 0,0 gives a box at x 7,
                // y 3 with height 14. Short strokes at each corner and a stem at x + 2 form the
                // I-beam.
                rect = new Rectangle(rect.Left + (rect.Width - 5) / 2, rect.Top + 3, 4, rect.Height - 8);
                graphics.DrawLine(pen, rect.Left, rect.Top, rect.Left + 1, rect.Top);
                graphics.DrawLine(pen, rect.Right, rect.Top, rect.Right - 1, rect.Top);
                graphics.DrawLine(pen, rect.Left + 2, rect.Top + 1, rect.Left + 2, rect.Bottom - 1);
                graphics.DrawLine(pen, rect.Left, rect.Bottom, rect.Left + 1, rect.Bottom);
                graphics.DrawLine(pen, rect.Right, rect.Bottom, rect.Right - 1, rect.Bottom);
            }
        }
    }
}
